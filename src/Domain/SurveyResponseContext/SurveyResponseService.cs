/*
 * Records survey responses and reads them back, either one at a time or as filtered, sorted pages.
 * Adding a response computes its weighted score and, when no consumer is given, assigns it to a
 * free survey consumer. Adding runs in a fixed order: the score is written into the incoming dto,
 * the entity is built from that dto and added to the response view, and only then does the context
 * apply the changes. Both data views are fetched again from the shared data context on each
 * access, so every read and the pending add go through the same context. Paged queries turn sort
 * entries and a filter into order expressions and a specification that the view evaluates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Survey.Domain.SurveyConsumer;
using VallaLio.Business.Survey.Domain.SurveyContext;
using VallaLio.Business.Survey.Domain.SurveyOptionContext;
using VallaLio.Business.Survey.Domain.SurveyResponseContext;
using VallaLio.Business.Survey.Domain.SurveyResponseOptionContext;
using VallaLio.Business.Survey.Service.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyResponseOptionContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Seed.NLayer.Domain.Specification;

namespace VallaLio.Business.Survey.Domain.SurveyResponseContext
{
    /// <summary>
    /// Holds no state beyond the data context it is given; score calculation uses a
    /// SurveyOptionService built over that same context.
    /// </summary>
    public class SurveyResponseService
    {
        /// <summary>
        /// Contexto de acceso a datos
        /// </summary>
        private readonly IDataContext context;

        /// <summary>
        /// Obtiene la vista de datos de respuesta a encuestas
        /// </summary>
        private IDataView<SurveyResponse, int> SurveyResponseView
        {
            get { return context.GetView<SurveyResponse, int>(); }
        }

        /// <summary>
        /// Obtiene la vista de datos de consumidores de encuestas
        /// </summary>
        private IDataView<SurveyConsumer.SurveyConsumer, int> ViewSurveyConsumer
        {
            get { return context.GetView<SurveyConsumer.SurveyConsumer, int>(); }
        }

        /// <summary>
        /// Constructor para la clase SurveyResponseService
        /// </summary>
        /// <param name="context"></param>
        public SurveyResponseService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Guarda un objeto
        /// </summary>
        /// <param name="surveyInfo"></param>
        public SurveyResponse AddSurveyResponse(SurveyResponseDto surveyInfo)
        {
            // This must run first because it writes the rounded score into surveyInfo.ScoreValue,
            // which NewSurveyResponse then copies; swapping the two calls would store the dto's
            // incoming score instead.
            GetSurveyResponseScoreValue(surveyInfo);
            SurveyResponse surveyResponse = NewSurveyResponse(surveyInfo);
            // NewSurveyResponse only adds the entity to the view, and this call applies the
            // context's pending changes.
            context.ApplyChanges();
            return surveyResponse;
        }

        /// <summary>
        /// Obtiene una respuesta de encuesta
        /// </summary>
        /// <param name="responseId">La respuesta</param>
        public SurveyResponse GetSurveyResponse(int responseId)
        {
            return SurveyResponseView.Get(responseId);
        }

        /// <summary>
        /// Obtener una lista paginada de los respuestas de encuestas
        /// </summary>
        /// <param name="pageIndex">Número de página.</param>
        /// <param name="pageSize">Tamaño de página.</param>
        /// <param name="sortInfo">Información de ordenamiento.</param>
        /// <param name="filterInfo">Información de filtro.</param>
        public IEnumerable<SurveyResponse> QuerySurveyResponse(int pageIndex, int pageSize, ICollection<SortInfo> sortInfo, FilterInfo filterInfo)
        {
            List<IOrderByExpression<SurveyResponse>> sortExpressions = new List<IOrderByExpression<SurveyResponse>>();
            foreach (SortInfo info in sortInfo)
            {
                // Only the Id field is recognised, compared ignoring case; entries naming any
                // other field add no ordering, so a list of only unknown fields yields an empty
                // array.
                if (info.Field.Equals(nameof(SurveyResponse.Id), StringComparison.InvariantCultureIgnoreCase))
                    sortExpressions.Add(new OrderByExpression<SurveyResponse, int>(pt => pt.Id, info.Direction));
            }

            var spec = GetSurveyResponseSpecification(filterInfo);

            return this.SurveyResponseView.Query(pageIndex, pageSize, sortExpressions.ToArray(), spec);
        }

        #region Specifications

        /// <summary>
        /// Retorna las especificaciones de busqueda de Survey para filtrar
        /// </summary>
        /// <param name="filterInfo"></param>
        private static Specification<SurveyResponse> GetSurveyResponseSpecification(FilterInfo filterInfo)
        {
            // Starts from a specification that matches every response, so a null filter, a null
            // value or an unrecognised spec name returns all responses.
            Specification<SurveyResponse> spec = new TrueSpecification<SurveyResponse>();

            if (filterInfo != null && filterInfo.Value != null)
            {
                if (filterInfo.Spec == null)
                    return spec;

                if (filterInfo.Spec.Equals(nameof(SurveyResponse.SurveyConsumerId), StringComparison.InvariantCultureIgnoreCase))
                {
                    // int.Parse throws FormatException when the value is not an integer, such as
                    // "abc"; a value of "12" restricts the results to responses of consumer 12.
                    spec &= SpecResponseByConsumerId(int.Parse(filterInfo.Value));
                }
            }

            return spec;
        }

        /// <summary>
        /// Retorna las especificaciones de busqueda de respuestas por id de consumidor
        /// </summary>
        /// <param name="value"></param>
        private static Specification<SurveyResponse> SpecResponseByConsumerId(int value)
        {
            return new DirectSpecification<SurveyResponse>(c => c.SurveyConsumerId == value);
        }

        #endregion

        private SurveyResponse NewSurveyResponse(SurveyResponseDto surveyInfo)
        {
            SurveyResponse surveyResponse = new SurveyResponse
            {
                Data = surveyInfo.Data,
                Date = surveyInfo.Date,
                ScoreValue = surveyInfo.ScoreValue,
                SurveyResponsesOption = surveyInfo.SurveyResponsesOption?.Select(s => s.MapToNewDomainEntity()).ToList()
            };

            surveyResponse.SurveyConsumerId = surveyInfo.SurveyConsumerId;

            // A zero consumer id means the caller gave none; the response is then matched to a
            // consumer row with the same ConsumerId and SurveyId that has no response yet.
            if (surveyResponse.SurveyConsumerId == 0)
            {
                var surveyConsumerIds = ViewSurveyConsumer.Query(q => q.ConsumerId.Equals(surveyInfo.ConsumerId) && q.SurveyId.Equals(surveyInfo.SurveyId)).Select(s => s.Id).ToList();
                var surveyResponseList = SurveyResponseView.Query(sr => surveyConsumerIds.Contains(sr.SurveyConsumerId)).ToList();
                // Picks the first matching consumer id that has no stored response: ids [5, 7]
                // with a response already on 5 give 7. FirstOrDefault yields 0 when every id is
                // taken or none matched.
                var surveyConsumerId = surveyConsumerIds.FirstOrDefault(sc => !surveyResponseList.Any(sr => sr.SurveyConsumerId == sc));

                if (surveyConsumerId != 0)
                {
                    surveyResponse.SurveyConsumerId = surveyConsumerId;
                }
                else
                {
                    // With no free consumer row the add stops with this exception before anything
                    // is added to the view.
                    throw new NotImplementedException("No existe muestreo.");
                }
            }

            SurveyResponseView.Add(surveyResponse);
            return surveyResponse;
        }

        /// <summary>
        /// Obtiene el valor de la calificación de encuesta
        /// </summary>
        /// <param name="surveyInfo"></param>
        private SurveyResponseDto GetSurveyResponseScoreValue(SurveyResponseDto surveyInfo)
        {
            var surveyOptionService = new SurveyOptionService(context);

            decimal newScore = 0;
            foreach (var option in surveyInfo.SurveyResponsesOption)
            {
                SurveyOption surveyOption = surveyOptionService.GetSurveyOption(option.SurveyOptionId);
                // Each option adds the question score times the option score divided by 100: a
                // question worth 40 with an option worth 50 adds 20.
                var optionScore = (decimal)surveyOption.Score;
                var questionScore = (decimal)surveyOption.SurveyQuestion.Score;
                decimal weightedScore = questionScore * optionScore / 100;
                newScore += weightedScore;
            }
            // Math.Round on a decimal rounds halves to even, so totals of 32.5 and 33.5 become 32
            // and 34 before the int conversion.
            surveyInfo.ScoreValue = Convert.ToInt32(Math.Round(newScore));
            return surveyInfo;
        }
    }
}
