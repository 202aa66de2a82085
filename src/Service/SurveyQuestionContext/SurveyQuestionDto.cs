/*
 * Carries a survey question between layers, with its content fields, its options and answer-count
 * and layout settings.
 */
using System.Collections.Generic;
using VallaLio.Business.Survey.Service.SurveyOptionContext;

namespace VallaLio.Business.Survey.Service.SurveyQuestionContext
{
    public class SurveyQuestionDto
    {
        public int Id { get; set; }

        public string Text { get; set; }

        public string TypeCode { get; set; }

        public int Score { get; set; }

        public int Order { get; set; }

        public string Data { get; set; }

        /// <summary>
        /// May be null when built by AdaptToSurveyQuestionDto from an entity whose option
        /// collection is null.
        /// </summary>
        public ICollection<SurveyOptionDto> SurveyOptions { get; set; }

        /// <summary>
        /// SurveyQuestionAdapter neither sets nor reads these four settings, so they are lost when
        /// a DTO is turned into an entity.
        /// </summary>
        public int MaxAnswerRequired { get; set; }

        public int MinAnswerRequired { get; set; }

        public string OptionsOrientation { get; set; }

        public bool Required { get; set; }
    }
}
