/*
 * Extension methods that convert between SurveyQuestion and SurveyQuestionDto. On a null DTO or
 * entity, each returns null or does nothing. AdaptToSurveyQuestionDto and MapToDto build the same
 * DTO: the scalar fields, plus options mapped through the option's MapToDto. MapToNewDomainEntity
 * builds a new entity, and MapToDomainEntity overwrites an existing one in place.
 */
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using System.Linq;
using VallaLio.Business.Survey.Domain.SurveyOptionContext;

namespace VallaLio.Business.Survey.Domain.SurveyQuestionContext
{
    internal static class SurveyQuestionAdapter
    {
        public static SurveyQuestionDto AdaptToSurveyQuestionDto(this SurveyQuestion entity)
        {
            if (entity == null)
                return null;

            return new SurveyQuestionDto()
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

        internal static SurveyQuestionDto MapToDto(this SurveyQuestion entity)
        {
            if (entity == null)
                return null;

            return new SurveyQuestionDto()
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
        /// Leaves SurveyOptions out, so it stays null. This is the form used for the parent
        /// reference inside an option DTO, and it keeps the question-option mapping from looping.
        /// </summary>
        internal static SurveyQuestionDto MapToDtoQuestion(this SurveyQuestion entity)
        {
            if (entity == null)
                return null;

            return new SurveyQuestionDto()
            {
                Id = entity.Id,
                Text = entity.Text,
                TypeCode = entity.TypeCode,
                Score = entity.Score,
                Order = entity.Order,
                Data = entity.Data,
            };

        }

        /// <summary>
        /// The options are rebuilt through the option's MapToNewDomainEntity, which also rebuilds
        /// each option's own SurveyQuestion from the DTO.
        /// </summary>
        internal static SurveyQuestion MapToNewDomainEntity(this SurveyQuestionDto dto)
        {
            if (dto == null)
                return null;

            return new SurveyQuestion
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

        /// <summary>
        /// A null dto leaves entity unchanged. A non-null dto needs a non-null entity, because its
        /// properties are written directly.
        /// </summary>
        internal static void MapToDomainEntity(this SurveyQuestionDto dto, SurveyQuestion entity)
        {
            if (dto != null)
            {
                // The Id is overwritten too, so the entity takes on the DTO's identity and not the
                // one it had before.
                entity.Id = dto.Id;
                entity.Text = dto.Text;
                entity.TypeCode = dto.TypeCode;
                entity.Score = dto.Score;
                entity.Order = dto.Order;
                entity.Data = dto.Data;
                // The existing option objects are not updated. The whole collection is replaced
                // with newly built entities, and a null DTO list sets it to null.
                entity.SurveyOptions = dto.SurveyOptions?.Select(s => s.MapToNewDomainEntity()).ToList();
            }
        }
    }
}
