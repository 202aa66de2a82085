/*
 * Carries a survey between callers and the survey service: its texts, activation and deactivation
 * dates with a note, a validity window and its questions. Callers send it to add, update, activate
 * or deactivate a survey and get it back from MapToDto.
 */
using System;
using System.Collections.Generic;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;

namespace VallaLio.Business.Survey.Service.SurveyContext
{
    public class SurveyDto
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string DesactivatedNote { get; set; }

        public DateTimeOffset? DesactivatedDate { get; set; }

        public DateTimeOffset? ActivatedDate { get; set; }

        public DateTimeOffset? CreatedDate { get; set; }

        public DateTimeOffset ValidSinceDate { get; set; }

        public DateTimeOffset ValidToDate { get; set; }

        public ICollection<SurveyQuestionDto> SurveyQuestions { get; set; }

        public bool CreateForUser { get; set; }
    }
}
