/*
 * Converts survey options between entity and DTO form, working together with
 * SurveyQuestionAdapter. Both MapToDto methods null-check their input, and the options and
 * questions call each other's mappers. The design keeps the options inside a question DTO from
 * carrying a back reference to that question. Building entities from DTOs goes the other way and
 * rebuilds each option's parent question from its own DTO.
 */
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyOptionContext;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Service.SurveyContext
{
    internal static class SurveyOptionAdapter
    {
        /// <summary>
        /// Like MapToDto, but this also fills SurveyQuestion through the question's MapToDto. That
        /// call maps the question's options with this file's MapToDto, which leaves their
        /// SurveyQuestion null, so the nesting stops after one level.
        /// </summary>
        public static SurveyOptionDto AdaptToSurveyOptionDto(this Domain.SurveyOptionContext.SurveyOption entity)
        {
            if (entity == null) return null;
            return new SurveyOptionDto
            {
                Order = entity.Order,
                Text = entity.Text,
                Score = entity.Score,
                Data = entity.Data,
                Id = entity.Id,
                SurveyQuestion = entity.SurveyQuestion.MapToDto(),
                SurveyQuestionId = entity.SurveyQuestionId

            };
        }

        internal static SurveyOptionDto MapToDto(this Domain.SurveyOptionContext.SurveyOption entity)
        {
            if (entity == null) return null;
            SurveyOptionDto dto = new SurveyOptionDto
            {
                Order = entity.Order,
                Text = entity.Text,
                Score = entity.Score,
                Data = entity.Data,
            };
            // Id and SurveyQuestionId are set after construction, and SurveyQuestion stays null,
            // so DTOs built this way carry only the question's id.
            dto.Id = entity.Id;
            dto.SurveyQuestionId = entity.SurveyQuestionId;
            return dto;
        }

        /// <summary>
        /// Id is not copied, so the new entity starts with its default Id. A null
        /// dto.SurveyQuestion gives a null navigation property, because the question mapper returns
        /// null for null input.
        /// </summary>
        internal static Domain.SurveyOptionContext.SurveyOption MapToNewDomainEntity(this SurveyOptionDto dto)
        {
            if (dto == null) return null;
            return new Domain.SurveyOptionContext.SurveyOption()
            {
                Text        = dto.Text,
                Score       = dto.Score,
                Order       = dto.Order,
                Data        = dto.Data,
                SurveyQuestionId    = dto.SurveyQuestionId,
                SurveyQuestion      = dto.SurveyQuestion.MapToNewDomainEntity()
            };
        }
        
    }
}
