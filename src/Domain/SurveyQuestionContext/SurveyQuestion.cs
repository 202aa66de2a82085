/*
 * Survey question entity with text, a type code, score, display order, extra data and its options.
 * Unlike Survey, the constructor leaves the options collection null, so the adapters guard it with
 * the null-conditional operator.
 */
using System;
using System.Linq.Expressions;
using VallaLio.Seed.NLayer.Data;
using System.Collections.Generic;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using VallaLio.Business.Survey.Domain.SurveyOptionContext;

namespace VallaLio.Business.Survey.Domain.SurveyQuestionContext
{
    public class SurveyQuestion : EntityAutoInc
    {
		#region Builder
        public SurveyQuestion()
        { } 
        #endregion
        
        #region Properties

        /// <summary>
        /// Pregunta
        /// </summary>
        public string Text { get; set; }

        public string TypeCode { get; set; }

        /// <summary>
        /// Puntuación.
        /// </summary>
        public int Score { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// Información adicional.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Null on a new instance. When it is null, the adapters map it to a null list and not to
        /// an empty one.
        /// </summary>
        public virtual ICollection<SurveyOptionContext.SurveyOption> SurveyOptions { get; set; }
        #endregion

    }
}
