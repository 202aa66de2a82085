/*
 * One answer option of a survey question, holding its display order, text, score and free-form
 * data. SurveyQuestionId is the foreign key, and SurveyQuestion is the navigation that the
 * adapters follow.
 */
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Domain.SurveyOptionContext
{
    public class SurveyOption : EntityAutoInc
    {
        #region Properties

        public int Order { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Puntuación.
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// Información adicional. 
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Mapped separately from the navigation, so a DTO can carry the parent's id even when
        /// SurveyQuestion is null.
        /// </summary>
        public int SurveyQuestionId { get; set; }

        public virtual SurveyQuestion SurveyQuestion { get; set; }

        #endregion

        #region Builders
        public SurveyOption()
        { }
        #endregion
    }
}
