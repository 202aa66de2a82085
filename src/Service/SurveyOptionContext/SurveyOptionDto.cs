/*
 * Carries a survey option between layers, optionally nesting the full question DTO it belongs to
 * alongside the question's id.
 */
using VallaLio.Business.Survey.Service.SurveyQuestionContext;

namespace VallaLio.Business.Survey.Service.SurveyOptionContext
{
    public class SurveyOptionDto
    {
        public int Id { get; set; }

        public int Order { get; set; }

        public string Text { get; set; }

        public int Score { get; set; }

        public string Data { get; set; }

        public int SurveyQuestionId { get; set; }

        /// <summary>
        /// Only AdaptToSurveyOptionDto fills this. MapToDto leaves it null.
        /// </summary>
        public SurveyQuestionDto SurveyQuestion { get; set; }
    }
}
