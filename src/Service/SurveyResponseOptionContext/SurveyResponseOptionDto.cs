/*
 * One chosen option of a survey response, referenced by SurveyOptionId; callers set only that id.
 */
using VallaLio.Business.Survey.Service.SurveyOptionContext;

namespace VallaLio.Business.Survey.Service.SurveyResponseOptionContext
{
    public class SurveyResponseOptionDto
    {
        public int SurveyOptionId { get; set; }

        public SurveyOptionDto SurveyOption { get; set; }

        public string Value { get; set; }
    }
}
