/*
 * Entity that links a consumer, identified by a Guid, to a survey through both its integer id and
 * its navigation property, with a timestamp.
 */
using System;
using VallaLio.Business.Survey.Domain.SurveyContext;
using VallaLio.Seed.NLayer.Domain;

namespace VallaLio.Business.Survey.Domain.SurveyConsumer
{
    public class SurveyConsumer : EntityAutoInc
    {
        public Guid ConsumerId { get; set; }

        public int SurveyId { get; set; }

        public virtual Domain.SurveyContext.Survey Survey { get; set; }

        public DateTimeOffset Date { get; set; }
    }
}
