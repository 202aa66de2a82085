using System.Collections.Generic;

namespace VallaLio.Business.Survey.Service.SurveyQuestionContext
{
    /// <summary>
    /// Configuración de una pregunta, guardada como XML en SurveyQuestion.Data
    /// </summary>
    public class SurveyQuestionConfiguration
    {
        public int MaxAnswerRequired { get; set; }

        public int MinAnswerRequired { get; set; }

        public string OptionsOrientation { get; set; }

        public bool Required { get; set; }

        /// <summary>
        /// The first question's XML carries no ParentQuestion element.
        /// </summary>
        public List<ParentQuestion> ParentQuestions { get; set; }
    }
}
