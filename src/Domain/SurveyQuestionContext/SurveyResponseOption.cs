/*
 * Records one chosen option inside a response, pairing the option's id and navigation reference
 * with a free-text value.
 */
using VallaLio.Seed.NLayer.Domain;
namespace VallaLio.Business.Survey.Domain.SurveyQuestionContext 
{
	public class SurveyResponseOption : EntityAutoInc
	{
			public SurveyResponseOption()
			{
			}

			#region Comportamiento de la entidad
			public int SurveyOptionId { get; set; }

			public virtual SurveyOption SurveyOption { get; set; }

			public string Value { get; set; }

			#endregion
	}
}
