/*
 * Converts surveys between domain entities and SurveyDto in both directions, passing each survey
 * question to SurveyQuestionAdapter. Three methods build new objects and return null for a null
 * input. MapToDomainEntity instead overwrites fields of an existing entity and does nothing if
 * either argument is null. A null question collection stays null in every direction.
 */
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyContext;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using System.Linq;

namespace VallaLio.Business.Survey.Service.SurveyContext
{
    /// <summary>
    /// Summary description for SurveyAdapter
    /// </summary>
    public static class SurveyAdapter
    {
        /// <summary>
        /// Adapta una entidad de dominio a su dto
        /// </summary>
        public static SurveyDto AdaptToSurveyDto(this Domain.SurveyContext.Survey entity)
        {
            if (entity == null)
                return null;
            // Produces the same dto as MapToDto field for field, including the Id and the mapped
            // questions.
            return new SurveyDto
            {
                Id = entity.Id,
                Code = entity.Code,
                Name = entity.Name,
                Description = entity.Description,
                DesactivatedNote = entity.DesactivatedNote,
                DesactivatedDate = entity.DesactivatedDate,
                ActivatedDate = entity.ActivatedDate,
                CreatedDate = entity.CreatedDate,
                ValidSinceDate = entity.ValidSinceDate,
                ValidToDate = entity.ValidToDate,
                SurveyQuestions = entity.SurveyQuestions?.Select(t => Domain.SurveyQuestionContext.SurveyQuestionAdapter.MapToDto(t)).ToList(),
                CreateForUser = entity.CreateForUser,
            };
        }

        /// <summary>
        /// Mapea de un Dto a una entidad de dominio el cuestionario
        /// </summary>
        /// <param name="surveyDto"></param>
        /// <param name="survey"></param>
        public static void MapToDomainEntity(this SurveyDto surveyDto, Domain.SurveyContext.Survey survey)
        {
            // An update leaves the target's Id and SurveyQuestions untouched; only scalar fields
            // are copied, so question changes in the dto are not applied here.
            if (surveyDto == null || survey == null)
                return;

            survey.Code = surveyDto.Code;
            survey.Name = surveyDto.Name;
            survey.Description = surveyDto.Description;
            survey.DesactivatedNote = surveyDto.DesactivatedNote;
            survey.DesactivatedDate = surveyDto.DesactivatedDate;
            survey.ActivatedDate = surveyDto.ActivatedDate;
            // CreatedDate is copied from the dto like every other date, so an update can overwrite
            // it.
            survey.CreatedDate = surveyDto.CreatedDate;
            survey.ValidSinceDate = surveyDto.ValidSinceDate;
            survey.ValidToDate = surveyDto.ValidToDate;
            survey.CreateForUser = surveyDto.CreateForUser;
        }

        /// <summary>
        /// Mapea de una entidad de dominio a un dto     el cuestionario
        /// </summary>
        /// <param name="entity"></param>
        public static SurveyDto MapToDto(this Domain.SurveyContext.Survey entity)
        {
            // A null entity yields null rather than an empty dto, so callers must check the
            // result.
            if (entity == null)
                return null;

            return new SurveyDto
            {
                Id = entity.Id,
                Code = entity.Code,
                Name = entity.Name,
                Description = entity.Description,
                DesactivatedNote = entity.DesactivatedNote,
                DesactivatedDate = entity.DesactivatedDate,
                ActivatedDate = entity.ActivatedDate,
                CreatedDate = entity.CreatedDate,
                ValidSinceDate = entity.ValidSinceDate,
                ValidToDate = entity.ValidToDate,
                SurveyQuestions = entity.SurveyQuestions?.Select(t => Domain.SurveyQuestionContext.SurveyQuestionAdapter.MapToDto(t)).ToList(),
                CreateForUser = entity.CreateForUser,
            };
        }

        /// <summary>
        /// Mapea de un Dto a una entidad de dominio el cuestionario
        /// </summary>
        /// <param name="dto"></param>
        internal static Domain.SurveyContext.Survey MapToNewDomainEntity(this SurveyDto dto)
        {
            // Unlike MapToDomainEntity, the new entity also takes the dto's Id, and it gets newly
            // built question entities rather than existing ones.
            if (dto == null)
                return null;
            // Each question dto becomes a new entity through
            // SurveyQuestionAdapter.MapToNewDomainEntity; a null dto collection leaves
            // SurveyQuestions null instead of an empty list.
            return new Domain.SurveyContext.Survey
            {
                Id = dto.Id,
                Code = dto.Code,
                Name = dto.Name,
                Description = dto.Description,
                DesactivatedNote = dto.DesactivatedNote,
                DesactivatedDate = dto.DesactivatedDate,
                ActivatedDate = dto.ActivatedDate,
                CreatedDate = dto.CreatedDate,
                ValidSinceDate = dto.ValidSinceDate,
                ValidToDate = dto.ValidToDate,
                SurveyQuestions = dto.SurveyQuestions?.Select(t => Domain.SurveyQuestionContext.SurveyQuestionAdapter.MapToNewDomainEntity(t)).ToList(),
                CreateForUser = dto.CreateForUser,
            };
        }
    }
}
