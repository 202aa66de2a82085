/*
 * Holds one selectable answer of a survey question, with its display order, text, score and
 * free-form data, tied to its question by id and navigation property.
 */
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Domain.SurveyQuestionContext
{
  public class SurveyOption : EntityAutoInc
    {
        public SurveyOption() { }
 
        public int Order { get; set; }
        public string Text { get; set; }
        public int Score { get; set; }
        public string Data{ get; set; }

        //Foreing keys

        public int SurveyQuestionId { get; set; }

		public virtual SurveyQuestion SurveyQuestion { get; set; }
    }
}
