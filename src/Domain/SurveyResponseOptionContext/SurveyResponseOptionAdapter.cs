using VallaLio.Business.Survey.Domain.SurveyOptionContext;
using VallaLio.Business.Survey.Service.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyResponseOptionContext;

namespace VallaLio.Business.Survey.Domain.SurveyResponseOptionContext
{
    /// <summary>
    /// Summary description for SurveyResponseOptionAdapter
    /// </summary>
    internal static class SurveyResponseOptionAdapter
    {
        /// <summary>
        /// Adapta una entidad de dominio a su dto
        /// </summary>
        public static SurveyResponseOptionDto AdaptToSurveyResponseOptionDto(this SurveyResponseOption entity)
        {
            // Null in gives null out, so mapped collections may contain null items.
            if (entity == null)
                return null;
            // Copies only the id and value. The nested option is left unset, unlike in MapToDto.
            return new SurveyResponseOptionDto
            {
                SurveyOptionId = entity.SurveyOptionId,
                Value = entity.Value
            };
        }

        /// <summary>
        /// Mapea de un Dto a una entidad de dominio el cuestionario
        /// </summary>
        /// <param name="dto"></param>
        internal static SurveyResponseOption MapToNewDomainEntity(this SurveyResponseOptionDto dto)
        {
            if (dto == null)
                return null;
            // Builds a fresh entity with Id unset. The nested option goes through its own
            // MapToNewDomainEntity.
            return new SurveyResponseOption
            {
                SurveyOptionId = dto.SurveyOptionId,
                Value = dto.Value,
                SurveyOption = dto.SurveyOption.MapToNewDomainEntity()
            };
        }

        /// <summary>
        /// Mapea de una entidad de dominio a un dto     el cuestionario
        /// </summary>
        /// <param name="entity"></param>
        internal static SurveyResponseOptionDto MapToDto(this SurveyResponseOption entity)
        {
            if (entity == null)
                return null;

            // Also maps the nested option, so the loaded SurveyOption shapes that part of the
            // result.
            return new SurveyResponseOptionDto
            {
                SurveyOptionId = entity.SurveyOptionId,
                SurveyOption = entity.SurveyOption.MapToDto(),
                Value = entity.Value
            };
        }
    }
}
