/*
 * Carries a survey-consumer link between layers: its id, the consumer's Guid, the survey id and a
 * timestamp.
 */
using System;

namespace VallaLio.Business.Survey.Service.SurveyConsumerContext
{
    public class SurveyConsumerDto
    {
        public int Id { get; set; }

        public Guid ConsumerId { get; set; }

        public int SurveyId { get; set; }

        public DateTimeOffset Date { get; set; }
    }
}
