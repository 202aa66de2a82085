/*
 * Extension methods that copy the four scalar fields ConsumerId, SurveyId, Id and Date between a
 * SurveyConsumer entity and a SurveyConsumerDto in both directions. The Survey navigation property
 * is never copied in either direction.
 */
using VallaLio.Business.Survey.Service.SurveyConsumerContext;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Domain.SurveyConsumer
{
    internal static class SurveyConsumerAdapter
    {
        /// <summary>
        /// Returns null for a null entity and otherwise a new DTO carrying the same four values.
        /// MapToDto builds an identical DTO.
        /// </summary>
        public static SurveyConsumerDto AdaptToSurveyConsumerDto(this SurveyConsumer entity)
        {
            if (entity == null)
            {
                return null;
            }

            return new SurveyConsumerDto
            {
                ConsumerId = entity.ConsumerId,
                SurveyId = entity.SurveyId,
                Id = entity.Id,
                Date = entity.Date,
            };
        }
        /// <summary>
        /// Overwrites the fields of an existing entity, Id included, so the entity takes the DTO's
        /// key. A null on either side leaves everything unchanged.
        /// </summary>
        public static void MapToDomainEntity(this SurveyConsumerDto surveyConsumerDto, SurveyConsumer surveyConsumer)
        {
            if (surveyConsumerDto == null || surveyConsumer == null)
            {
                return;
            }

            surveyConsumer.ConsumerId = surveyConsumerDto.ConsumerId;
            surveyConsumer.SurveyId = surveyConsumerDto.SurveyId;
            surveyConsumer.Id = surveyConsumerDto.Id;
            surveyConsumer.Date = surveyConsumerDto.Date;
        }

        internal static SurveyConsumerDto MapToDto(this SurveyConsumer entity)
        {
            if (entity == null)
            {
                return null;
            }

            return new SurveyConsumerDto
            {
                ConsumerId = entity.ConsumerId,
                SurveyId = entity.SurveyId,
                Id = entity.Id,
                Date = entity.Date,
            };
        }

        /// <summary>
        /// Creates a fresh entity from the DTO and copies its Id as given. A null DTO gives null.
        /// </summary>
        internal static SurveyConsumer MapToNewDomainEntity(this SurveyConsumerDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            var surveyConsumerEntity = new SurveyConsumer();

            surveyConsumerEntity.Id = dto.Id;
            surveyConsumerEntity.SurveyId = dto.SurveyId;
            surveyConsumerEntity.ConsumerId = dto.ConsumerId;
            surveyConsumerEntity.Date = dto.Date;

            return surveyConsumerEntity;
        }
    }
}
