/*
 * Holds the parent question's option ids, written into the question's XML configuration.
 */
using System.Collections.Generic;

namespace VallaLio.Business.Survey.Service.SurveyQuestionContext
{
    public class TriggerOptionsParentQuestion
    {
        public List<int> SurveyOptionIds { get; set; }
    }
}
