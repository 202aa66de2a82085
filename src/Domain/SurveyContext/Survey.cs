/*
 * Survey entity with an auto-incremented key. It holds a validity window, activation and
 * deactivation data, and navigation collections to its questions and consumers. The constructor
 * gives SurveyQuestions an empty set but leaves SurveyConsumers unset.
 */
using System;
using System.Linq.Expressions;
using VallaLio.Seed.NLayer.Data;
using System.Collections.Generic;

using VallaLio.Seed.NLayer.Domain;
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Business.Survey.Domain.SurveyConsumer;

namespace VallaLio.Business.Survey.Domain.SurveyContext
{
    public class Survey : EntityAutoInc
    {
        #region Builders
        public Survey()
        {
            // Starting with an empty set lets callers add questions to a new survey without a null
            // check; SurveyConsumers has no such default and stays null until assigned.
            SurveyQuestions = new HashSet<SurveyQuestion>();
        }
        #endregion

        #region Properties

        public DateTimeOffset? ActivatedDate { get; set; }

        public DateTimeOffset? CreatedDate { get; set; }

        /// <summary>
        /// Unlike the other dates, the validity bounds are not nullable, so an unset value is
        /// default(DateTimeOffset) rather than null.
        /// </summary>
        public DateTimeOffset ValidSinceDate { get; set; }

        public DateTimeOffset ValidToDate { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }
        
        public string Description { get; set; }

        public DateTimeOffset? DesactivatedDate { get; set; }
        
        public string DesactivatedNote { get; set; }

        public virtual ICollection<SurveyQuestion> SurveyQuestions { get; set; }

        public virtual ICollection<SurveyConsumer.SurveyConsumer> SurveyConsumers { get; set; }

        public bool CreateForUser { get; set; }

        #endregion
    }
}
