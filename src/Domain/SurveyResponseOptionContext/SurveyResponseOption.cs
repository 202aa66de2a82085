/*
 * Stores one answered option of a survey response: the id of the chosen survey option, its
 * navigation property and the string value given with it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VallaLio.Business.Survey.Domain.SurveyResponseContext;
using System.ComponentModel.DataAnnotations;
using VallaLio.Seed.NLayer;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Business.Survey.Domain.SurveyOptionContext;

namespace VallaLio.Business.Survey.Domain.SurveyResponseOptionContext
{
    public class SurveyResponseOption : EntityAutoInc
    {
        public int SurveyOptionId { get; set; }
        public virtual SurveyOption SurveyOption { get; set; }
        public string Value { get; set; }
    }
}
