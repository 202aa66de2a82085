/*
 * Carries one answer to a survey: the chosen options, its date, the score the service computes and
 * the sampled consumer row it belongs to. A caller may send ConsumerId and SurveyId instead of
 * SurveyConsumerId, and then reads back the score, SurveyConsumerId and SurveyConsumer.
 */
using System;
using System.Collections.Generic;
using VallaLio.Business.Survey.Service.SurveyConsumerContext;
using VallaLio.Business.Survey.Service.SurveyResponseOptionContext;

namespace VallaLio.Business.Survey.Service.SurveyResponseContext
{
    public class SurveyResponseDto
    {
        public int Id { get; set; }

        public string Data { get; set; }

        public DateTimeOffset Date { get; set; }

        public int ScoreValue { get; set; }

        public int SurveyConsumerId { get; set; }

        public SurveyConsumerDto SurveyConsumer { get; set; }

        public ICollection<SurveyResponseOptionDto> SurveyResponsesOption { get; set; }

        /// <summary>
        /// Consumidor y encuesta del muestreo, cuando no se da SurveyConsumerId
        /// </summary>
        public Guid ConsumerId { get; set; }

        public int SurveyId { get; set; }
    }
}
