/*
 * Converts between survey-consumer entities and their DTOs in both directions.
 * AdaptToSurveyConsumerDto and MapToDto produce the same result. MapToDomainEntity updates an
 * existing entity, while MapToNewDomainEntity builds a fresh one. None of these methods touch the
 * DTO's Date, so it keeps its default value when mapped from an entity.
 */
using VallaLio.Business.Survey.Domain.SurveyConsumer;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Service.SurveyConsumerContext
{
    internal static class SurveyConsumerAdapter
    {
        public static SurveyConsumerDto AdaptToSurveyConsumerDto(this Business.Survey.Domain.SurveyConsumer.SurveyConsumer entity)
        {
            if (entity == null) return null;
            return new SurveyConsumerDto
            {
                ConsumerId = entity.ConsumerId,
                SurveyId = entity.SurveyId,
                Id = entity.Id
            };
        }

        /// <summary>
        /// Copies the consumer and survey ids onto an existing entity in place. Id is left
        /// unchanged, and nothing happens if either argument is null.
        /// </summary>
        public static void MapToDomainEntity(this SurveyConsumerDto surveyConsumerDto, Business.Survey.Domain.SurveyConsumer.SurveyConsumer surveyConsumer)
        {
            if (surveyConsumerDto == null || surveyConsumer == null) return;
            surveyConsumer.ConsumerId = surveyConsumerDto.ConsumerId;
            surveyConsumer.SurveyId = surveyConsumerDto.SurveyId;
        }

        internal static SurveyConsumerDto MapToDto(this Business.Survey.Domain.SurveyConsumer.SurveyConsumer entity)
        {
            if (entity == null) return null;
            return new SurveyConsumerDto
            {
                ConsumerId = entity.ConsumerId,
                SurveyId = entity.SurveyId,
                Id = entity.Id
            };
        }

        /// <summary>
        /// Unlike the in-place mapping, this copies Id from the DTO as well, so a DTO with Id 0
        /// yields an entity with Id 0.
        /// </summary>
        internal static Business.Survey.Domain.SurveyConsumer.SurveyConsumer MapToNewDomainEntity(this SurveyConsumerDto dto)
        {
            if (dto == null) return null;
            return new Business.Survey.Domain.SurveyConsumer.SurveyConsumer()
            {
                Id = dto.Id,
                SurveyId = dto.SurveyId,
                ConsumerId = dto.ConsumerId
            };
        }
    }
}
