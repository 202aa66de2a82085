using VallaLio.Business.Survey.Domain.SurveyConsumer;
using VallaLio.Business.Survey.Domain.SurveyResponseOptionContext;
using VallaLio.Seed.NLayer.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaLio.Business.Survey.Domain.SurveyResponseContext
{
    /// <summary>
    /// A survey response from one consumer. It owns the answers given to individual options.
    /// </summary>
    public class SurveyResponse : EntityAutoInc
    {
        public SurveyResponse()
        {
            // Start with an empty set so a new response never has a null collection. The setter
            // can still replace it with null, which the adapters tolerate.
            SurveyResponsesOption = new HashSet<SurveyResponseOption>();
        }

        /// <summary>
        /// Respuesta de la encuesta
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// fecha de creación de la respuesta a la encuesta
        /// </summary>
        public DateTimeOffset Date { get; set; }

        /// <summary>
        /// Valor de la calificación de la encuesta
        /// </summary>
        public int ScoreValue { get; set; }

        /// <summary>
        /// Id de consumidor de la respuestas
        /// </summary>
        public int SurveyConsumerId { get; set; }

        /// <summary>
        /// Consumidor de la encuesta al que pertenece la respuesta
        /// </summary>
        public virtual SurveyConsumer.SurveyConsumer SurveyConsumer { get; set; }

        /// <summary>
        /// respuestas a opciones de una encuesta
        /// </summary>
        public virtual ICollection<SurveyResponseOption> SurveyResponsesOption { get; set; }
    }
}
