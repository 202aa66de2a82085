using VallaLio.Business.Survey.Domain.SurveyConsumer;
using VallaLio.Business.Survey.Domain.SurveyResponseContext;
using VallaLio.Business.Survey.Domain.SurveyResponseOptionContext;
using VallaLio.Business.Survey.Service.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyResponseOptionContext;
using System.Linq;

namespace VallaLio.Business.Survey.Service.SurveyContext
{
    /// <summary>
    /// Summary description for SurveyResponseAdapter
    /// </summary>
    public static class SurveyResponseAdapter
    {
        /// <summary>
        /// Adapta una entidad de dominio a su dto
        /// </summary>
        public static SurveyResponseDto AdaptToSurveyResponseDto(this SurveyResponse entity)
        {
            // Gives the same output as MapToDto. Date is not copied.
            if (entity == null)
                return null;
            return new SurveyResponseDto
            {
                Id = entity.Id,
                Data = entity.Data,
                ScoreValue = entity.ScoreValue,
                SurveyConsumerId = entity.SurveyConsumerId,
                SurveyConsumer = entity.SurveyConsumer.MapToDto(),
                SurveyResponsesOption = entity.SurveyResponsesOption?.Select(t => t.MapToDto()).ToList(),
            };
        }

        /// <summary>
        /// Mapea de un Dto a una entidad de dominio el cuestionario
        /// </summary>
        /// <param name="surveyDto"></param>
        /// <param name="survey"></param>
        public static void MapToDomainEntity(this SurveyResponseDto surveyDto, SurveyResponse survey)
        {
            // Does nothing when either side is null, and returns nothing to show it was skipped.
            if (surveyDto == null || survey == null)
                return;

            // Copies scalars only, Id included, so the dto decides which record the entity stands
            // for. Date, the consumer navigation and the option collection keep their current
            // values.
            survey.Id = surveyDto.Id;
            survey.Data = surveyDto.Data;
            survey.ScoreValue = surveyDto.ScoreValue;
            survey.SurveyConsumerId = surveyDto.SurveyConsumerId;
        }

        /// <summary>
        /// Mapea de una entidad de dominio a un dto     el cuestionario
        /// </summary>
        /// <param name="entity"></param>
        public static SurveyResponseDto MapToDto(this SurveyResponse entity)
        {
            if (entity == null)
                return null;

            return new SurveyResponseDto
            {
                Id = entity.Id,
                Data = entity.Data,
                ScoreValue = entity.ScoreValue,
                SurveyConsumerId = entity.SurveyConsumerId,
                SurveyConsumer = entity.SurveyConsumer.MapToDto(),
                SurveyResponsesOption = entity.SurveyResponsesOption?.Select(t => t.MapToDto()).ToList(),
            };
        }
    }
}
