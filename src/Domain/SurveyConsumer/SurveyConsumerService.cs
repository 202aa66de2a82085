/*
 * Turns each survey-consumer DTO into a new entity added through the shared data context, applies
 * the context's changes after each one, and returns DTOs mapped from those entities in input
 * order.
 */
using VallaLio.Business.Survey.Service.SurveyConsumerContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Domain;
using System;
using System.Collections.Generic;

namespace VallaLio.Business.Survey.Domain.SurveyConsumer
{
    public class SurveyConsumerService
    {
        private readonly IDataContext context;
        public SurveyConsumerService(IDataContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Asks the context for the view on every access instead of keeping it in a field.
        /// </summary>
        private IDataView<SurveyConsumer, Int32> ViewSurveyConsumer { get { return context.GetView<SurveyConsumer, Int32>(); } }
        /// <summary>
        /// An empty list returns an empty list, and a null list throws when the loop enumerates it.
        /// </summary>
        public ICollection<SurveyConsumerDto> AddListSurveyConsumer(ICollection<SurveyConsumerDto> surveyConsumerDtoList)
        {
            List<SurveyConsumerDto> listSurveyConsumerDto = new List<SurveyConsumerDto>();
            foreach (var surveyConsumerDto in surveyConsumerDtoList)
            {
                var surveyConsumer = NewSurveyConsumer(surveyConsumerDto);
                // Applying changes before mapping means each returned DTO is built from the entity
                // as it stands after that item's changes are applied.
                context.ApplyChanges(false);
                listSurveyConsumerDto.Add(SurveyConsumerAdapter.MapToDto(surveyConsumer));
            }

            return listSurveyConsumerDto;
        }

        /// <summary>
        /// Copies only SurveyId, ConsumerId and Date, and applies no changes itself, leaving that
        /// step to the caller.
        /// </summary>
        private SurveyConsumer NewSurveyConsumer(SurveyConsumerDto surveyInfo)
        {
            var newSurveyConsumer = new SurveyConsumer()
            {
                SurveyId = surveyInfo.SurveyId,
                ConsumerId = surveyInfo.ConsumerId,
                Date = surveyInfo.Date,
            };

            ViewSurveyConsumer.Add(newSurveyConsumer);

            return newSurveyConsumer;
        }
    }
}
