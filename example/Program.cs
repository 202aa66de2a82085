/*
 * Runs the survey library end to end: it creates a two-question survey, activates it, reads it
 * back and prints it, registers two consumers, records one response per consumer, and then lists
 * surveys and responses. Each service call gets its own context from OpenContext, so later steps
 * depend on data written through earlier contexts. The survey id returned by AddSurvey and the
 * option ids in the read-back survey link the later steps together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Survey.Domain.SurveyConsumer;
using VallaLio.Business.Survey.Domain.SurveyContext;
using VallaLio.Business.Survey.Domain.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyConsumerContext;
using VallaLio.Business.Survey.Service.SurveyContext;
using VallaLio.Business.Survey.Service.SurveyOptionContext;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyResponseOptionContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;

namespace VallaLio.Business.Survey.Example
{
    /// <summary>
    /// Plays the caller of the library: a new data context for each call, on one in-memory store.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Every call passes the same name and the same two domain types, which is what lets a
        /// survey added through one context be read through the next.
        /// </summary>
        private static DataContext OpenContext()
        {
            return new DataContext("example", typeof(Domain.SurveyContext.Survey), typeof(SurveyResponse));
        }

        public static void Main()
        {
            var survey = new SurveyService(OpenContext()).AddSurvey(new SurveyDto
            {
                Name = " Atención al cliente ",
                Code = "AC-1",
                CreatedDate = DateTimeOffset.UtcNow,
                ValidToDate = DateTimeOffset.UtcNow.AddMonths(1),
                SurveyQuestions = new List<SurveyQuestionDto>
                {
                    Question(1, "¿Cómo fue la atención?", 60),
                    Question(2, "¿Volvería a comprar?", 40)
                }
            });
            new SurveyService(OpenContext()).ActivateSurvey(new SurveyDto { Id = survey.Id });

            // The survey is read back through a fresh context, so the option ids used for the
            // answers below are the stored ones, not values from the DTO sent to AddSurvey.
            var read = new SurveyService(OpenContext()).GetSurvey(survey.Id).MapToDto();
            Console.WriteLine($"Survey {read.Id} '{read.Name}' ({read.Code})");
            // Questions and options are sorted by Order before printing, so the output does not
            // rely on the order of the loaded collections.
            foreach (var question in read.SurveyQuestions.OrderBy(q => q.Order))
            {
                Console.WriteLine($"  Question {question.Id} '{question.Text}' score {question.Score}");
                foreach (var option in question.SurveyOptions.OrderBy(o => o.Order))
                    Console.WriteLine($"    Option {option.Id} '{option.Text}' score {option.Score}");
            }

            var consumers = new SurveyConsumerService(OpenContext()).AddListSurveyConsumer(new List<SurveyConsumerDto>
            {
                new SurveyConsumerDto { ConsumerId = Guid.NewGuid(), SurveyId = survey.Id, Date = DateTimeOffset.UtcNow },
                new SurveyConsumerDto { ConsumerId = Guid.NewGuid(), SurveyId = survey.Id, Date = DateTimeOffset.UtcNow }
            });

            // For each question, this picks the option with this Order. The first consumer gets
            // Order 1 ("Sí", score 100) on both questions, and the second gets Order 2 ("A
            // medias", 50). A third consumer would make Single throw, because no option has Order
            // 3.
            var chosenOrder = 1;
            foreach (var consumer in consumers)
            {
                // The response lists only option ids, one per question, and the printed ScoreValue
                // comes back from AnswerSurvey.
                var answer = new SurveyService(OpenContext()).AnswerSurvey(new SurveyResponseDto
                {
                    ConsumerId = consumer.ConsumerId,
                    SurveyId = survey.Id,
                    Date = DateTimeOffset.UtcNow,
                    SurveyResponsesOption = read.SurveyQuestions
                        .Select(q => new SurveyResponseOptionDto { SurveyOptionId = q.SurveyOptions.Single(o => o.Order == chosenOrder).Id })
                        .ToList()
                });
                // ToList has already run the Select, so the increment only affects the next
                // consumer's response.
                chosenOrder++;
                Console.WriteLine($"Response {answer.Id} of consumer {answer.SurveyConsumer.ConsumerId}: score {answer.ScoreValue}");
            }

            var sort = new List<SortInfo> { new SortInfo { Field = "Name", Direction = SortDirection.Ascending } };
            var surveyService = new SurveyService(OpenContext());
            // CountSurvey gets no filter, while QuerySurvey below gets an "Active" filter with an
            // empty Value, so the count and the listed rows can differ.
            Console.WriteLine($"Surveys: {surveyService.CountSurvey(null)}");
            foreach (var item in surveyService.QuerySurvey(0, 10, sort, new FilterInfo { Spec = "Active", Value = "" }))
                Console.WriteLine($"  {item.Id} {item.Name} activated {item.ActivatedDate:u}");

            var idSort = new List<SortInfo> { new SortInfo { Field = "Id", Direction = SortDirection.Ascending } };
            Console.WriteLine("Responses:");
            foreach (var response in new SurveyResponseService(OpenContext()).QuerySurveyResponse(0, 10, idSort, null))
            {
                var dto = response.MapToDto();
                Console.WriteLine($"  {dto.Id} consumer {dto.SurveyConsumerId} score {dto.ScoreValue} options {string.Join(",", dto.SurveyResponsesOption.Select(o => o.SurveyOptionId))}");
            }
        }

        /// <summary>
        /// Every question gets the same two options, with Order 1 and 2, and the answer loop in
        /// Main depends on exactly that.
        /// </summary>
        private static SurveyQuestionDto Question(int order, string text, int score)
        {
            return new SurveyQuestionDto
            {
                Order = order,
                Text = text,
                Score = score,
                TypeCode = "option",
                SurveyOptions = new List<SurveyOptionDto>
                {
                    new SurveyOptionDto { Order = 1, Text = "Sí", Score = 100 },
                    new SurveyOptionDto { Order = 2, Text = "A medias", Score = 50 }
                }
            };
        }
    }
}
