/*
 * Extension methods that convert between SurveyOption and SurveyOptionDto, each returning null for
 * a null input. The two entity-to-DTO methods differ only in how they map the parent question, and
 * that difference bounds how deep the graph goes.
 */
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyOptionContext;

namespace VallaLio.Business.Survey.Domain.SurveyOptionContext
{
    internal static class SurveyOptionAdapter
    {
        public static SurveyOptionDto AdaptToSurveyOptionDto(this SurveyOption entity)
        {
            if (entity == null)
                return null;

            // This goes one level deeper than MapToDto: the parent goes through the question's
            // MapToDto, which includes its options, and each of those options maps its parent with
            // MapToDtoQuestion, which has no options. So option → question → options → question
            // stops there.
            return new SurveyOptionDto()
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

        internal static SurveyOptionDto MapToDto(this SurveyOption entity)
        {
            if (entity == null)
                return null;

            // The parent is mapped without its options, so this call never comes back into option
            // mapping; the question adapter uses it for each option inside a question DTO.
            return new SurveyOptionDto()
            {
                Order = entity.Order,
                Text = entity.Text,
                Score = entity.Score,
                Data = entity.Data,
                Id = entity.Id,
                SurveyQuestion = entity.SurveyQuestion.MapToDtoQuestion(),
                SurveyQuestionId = entity.SurveyQuestionId
            };

        }

        internal static SurveyOption MapToNewDomainEntity(this SurveyOptionDto dto)
        {
            if (dto == null)
                return null;

            // Builds a detached entity and copies the DTO's Id. The parent question is rebuilt
            // from the DTO as well, and through it so is that question's option list.
            return new SurveyOption
            {
                Id = dto.Id,
                Text = dto.Text,
                Score = dto.Score,
                Order = dto.Order,
                Data = dto.Data,
                SurveyQuestionId = dto.SurveyQuestionId,
                SurveyQuestion = dto.SurveyQuestion.MapToNewDomainEntity()
            };
        }
    }
}
