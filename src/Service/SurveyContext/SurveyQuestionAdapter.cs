/*
 * Converts survey questions between entity and DTO form, mapping each question's options through
 * SurveyOptionAdapter. Text, TypeCode, Score, Order, Data and Id are copied both ways.
 * MaxAnswerRequired, MinAnswerRequired, OptionsOrientation and Required are never set from an
 * entity here, so they keep their defaults on DTOs built by these methods.
 */
using System;
using System.Linq;
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Service.SurveyContext
{
    internal static class SurveyQuestionAdapter {

        /// <summary>
        /// The ?. on SurveyOptions means a question whose option collection is null yields null
        /// SurveyOptions instead of an exception.
        /// </summary>
        public static SurveyQuestionDto AdaptToSurveyQuestionDto(this Domain.SurveyQuestionContext.SurveyQuestion entity)
        {
            if (entity == null) return null;
            return new SurveyQuestionDto
            {
                Id = entity.Id,
				Text = entity.Text,
                TypeCode = entity.TypeCode,
                Score = entity.Score,
				Order = entity.Order,
				Data = entity.Data,
                SurveyOptions = entity.SurveyOptions?.Select(t => t.MapToDto()).ToList()
            };
        }

        /// <summary>
        /// Here SurveyOptions is enumerated without a null check, so a null collection makes Select
        /// throw ArgumentNullException. Each option is mapped with the option MapToDto, which
        /// leaves the option's SurveyQuestion unset.
        /// </summary>
        internal static SurveyQuestionDto MapToDto(this Domain.SurveyQuestionContext.SurveyQuestion entity)
        {
            if (entity == null) return null;
            return new SurveyQuestionDto
            {
                Id = entity.Id,
                Text = entity.Text,
                TypeCode = entity.TypeCode,
                Score = entity.Score,
                Order = entity.Order,
                Data = entity.Data,
				SurveyOptions = entity.SurveyOptions.Select(t => t.MapToDto()).ToList()
            };
        }

        /// <summary>
        /// Id is copied here, unlike in the option mapper. Each option entity gets its
        /// SurveyQuestion from its own DTO's SurveyQuestion rather than from this new question
        /// object.
        /// </summary>
        internal static Domain.SurveyQuestionContext.SurveyQuestion MapToNewDomainEntity(this SurveyQuestionDto dto)
        {
            if (dto == null) return null;
            return new Domain.SurveyQuestionContext.SurveyQuestion()
            {
                Id = dto.Id,
                Text = dto.Text,
                TypeCode = dto.TypeCode,
                Score = dto.Score,
				Order = dto.Order,
				Data = dto.Data,
                SurveyOptions = dto.SurveyOptions?.Select(s => s.MapToNewDomainEntity()).ToList()
            };
        }
       
    }
}
