/*
 * Exercises the survey services end to end on the EF Core in-memory DataContext. Helpers build a
 * two-question survey DTO, save it through SurveyService, read it back sorted by Order, sample
 * consumers for it and post answers by consumer GUID. Every call opens a fresh context, so reads
 * load what was saved, with navigations filled by lazy-loading proxies, rather than objects still
 * tracked from the write. The tests cover trimming and XML parent links on save, score validation
 * messages, mapping to DTOs, filter and sort specs with paging, updates, activation state,
 * sampling and response scoring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VallaLio.Business.Survey.Domain.SurveyConsumer;
using VallaLio.Business.Survey.Domain.SurveyContext;
using VallaLio.Business.Survey.Domain.SurveyOptionContext;
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using VallaLio.Business.Survey.Domain.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyConsumerContext;
using VallaLio.Business.Survey.Service.SurveyContext;
using VallaLio.Business.Survey.Service.SurveyOptionContext;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyResponseContext;
using VallaLio.Business.Survey.Service.SurveyResponseOptionContext;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.ExceptionHandling;
using Xunit;

namespace VallaLio.Business.Survey.Tests
{
    /// <summary>
    /// Each test works on its own in-memory store, with a new data context for each call.
    /// </summary>
    public class SurveyJobsTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so this GUID gives each test its own
        /// store name. Contexts opened with the same name share saved data through DataContext's
        /// static root.
        /// </summary>
        private readonly string store = Guid.NewGuid().ToString();

        private DataContext Open()
        {
            // Only Survey and SurveyResponse are registered here; questions, options and consumers
            // enter the model through their navigations. The type list also keys DataContext's
            // model cache.
            return new DataContext(store, typeof(Domain.SurveyContext.Survey), typeof(SurveyResponse));
        }

        /// <summary>
        /// The defaults give question scores 60 + 40 = 100 and option scores 100 and lowOption. The
        /// Order 2 question is listed first, so tests can see that saving puts questions in Order
        /// and that SurveyQuestions.First() is the Order 2 question. Code is the upper-cased name,
        /// e.g. "Beta" becomes "BETA".
        /// </summary>
        private static SurveyDto NewSurvey(string name, int firstScore = 60, int secondScore = 40, int lowOption = 50, string typeCode = "option")
        {
            return new SurveyDto
            {
                Name = name,
                Code = name.ToUpperInvariant(),
                CreatedDate = DateTimeOffset.UtcNow,
                ValidToDate = DateTimeOffset.UtcNow.AddDays(10),
                SurveyQuestions = new List<SurveyQuestionDto> { Question(2, secondScore, lowOption, typeCode), Question(1, firstScore, lowOption, typeCode) }
            };
        }

        /// <summary>
        /// Each question gets option Order 1, "Alto", scored 100, and option Order 2, "Bajo",
        /// scored lowOption; OptionId picks options by that Order.
        /// </summary>
        private static SurveyQuestionDto Question(int order, int score, int lowOption, string typeCode)
        {
            return new SurveyQuestionDto
            {
                Order = order,
                Text = "Pregunta " + order,
                Score = score,
                TypeCode = typeCode,
                SurveyOptions = new List<SurveyOptionDto>
                {
                    new SurveyOptionDto { Order = 1, Text = "Alto", Score = 100 },
                    new SurveyOptionDto { Order = 2, Text = "Bajo", Score = lowOption }
                }
            };
        }

        /// <summary>
        /// Saves through its own context and returns the Id assigned on save, which the other
        /// helpers and services look up.
        /// </summary>
        private int AddSurvey(SurveyDto dto)
        {
            return new SurveyService(Open()).AddSurvey(dto).Id;
        }

        /// <summary>
        /// Index 0 is the Order 1 question (score firstScore) and index 1 is the Order 2 question,
        /// whatever order they were saved in.
        /// </summary>
        private List<SurveyQuestionDto> ReadQuestions(int surveyId)
        {
            return new SurveyService(Open()).GetSurvey(surveyId).MapToDto().SurveyQuestions.OrderBy(q => q.Order).ToList();
        }

        /// <summary>
        /// Adds one consumer row per GUID, repeats included, so passing the same GUID twice gives
        /// that consumer two answer slots. It returns the saved DTOs with their Ids.
        /// </summary>
        private ICollection<SurveyConsumerDto> Sample(int surveyId, params Guid[] consumerIds)
        {
            return new SurveyConsumerService(Open()).AddListSurveyConsumer(consumerIds
                .Select(c => new SurveyConsumerDto { ConsumerId = c, SurveyId = surveyId, Date = DateTimeOffset.UtcNow }).ToList());
        }

        /// <summary>
        /// Sends ConsumerId and SurveyId instead of SurveyConsumerId, so the service has to pick
        /// the sampled consumer row itself. The returned DTO carries the computed score and that
        /// row.
        /// </summary>
        private SurveyResponseDto Answer(int surveyId, Guid consumerId, params int[] optionIds)
        {
            return new SurveyService(Open()).AnswerSurvey(new SurveyResponseDto
            {
                ConsumerId = consumerId,
                SurveyId = surveyId,
                Date = DateTimeOffset.UtcNow,
                SurveyResponsesOption = optionIds.Select(id => new SurveyResponseOptionDto { SurveyOptionId = id }).ToList()
            });
        }

        /// <summary>
        /// Single throws unless exactly one option has that Order.
        /// </summary>
        private static int OptionId(SurveyQuestionDto question, int order)
        {
            return question.SurveyOptions.Single(o => o.Order == order).Id;
        }

        [Fact]
        public void AddSurvey_TrimsAndSavesQuestionsInOrderWithParentQuestionXml()
        {
            var dto = NewSurvey(" Clima ");
            dto.Code = " CL-1 ";
            dto.Description = " Encuesta de clima ";
            // A whitespace-only note is expected back as null; the other strings come back
            // trimmed.
            dto.DesactivatedNote = "   ";
            var id = AddSurvey(dto);

            var survey = new SurveyService(Open()).GetSurvey(id);
            Assert.Equal(("Clima", "CL-1", "Encuesta de clima", null), (survey.Name, survey.Code, survey.Description, survey.DesactivatedNote));
            // Ordering by Id follows save order, so Orders 1 then 2 show the Order 1 question was
            // saved first even though it was listed second.
            var questions = survey.SurveyQuestions.OrderBy(q => q.Id).ToList();
            Assert.Equal(new[] { 1, 2 }, questions.Select(q => q.Order));
            // The first question has no parent.
            Assert.DoesNotContain("ParentQuestion", questions[0].Data);
            var optionIds = questions[0].SurveyOptions.Select(o => o.Id).OrderBy(o => o).ToList();
            // The second question's XML names the first question's Id as its parent and both of
            // that question's option ids, in ascending order, as trigger options.
            Assert.Contains($"<ParentQuestion Id=\"{questions[0].Id}\"><TriggerOptionsParentQuestion><SurveyOptionIds><int>{optionIds[0]}</int><int>{optionIds[1]}</int></SurveyOptionIds>", questions[1].Data);
        }

        /// <summary>
        /// 60 + 30 = 90 breaks the sum rule; -1 and 101 fall outside the 0..100 option range.
        /// </summary>
        [Theory]
        [InlineData(60, 30, 50, "La sumatoria de los scores de las preguntas cargadas debe ser igual a 100.")]
        [InlineData(60, 40, -1, "Al menos uno de los score de las opciones tiene un valor menor a 0.")]
        [InlineData(60, 40, 101, "Al menos uno de los score de las opciones tiene un valor mayor a 100")]
        public void AddSurvey_RejectsScoresOutOfRule(int firstScore, int secondScore, int lowOption, string message)
        {
            // xUnit's Assert.Throws matches the exact type, so these rules must throw plain
            // Exception, not BusinessRulesException.
            var error = Assert.Throws<Exception>(() => AddSurvey(NewSurvey("Mala", firstScore, secondScore, lowOption)));
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void AddSurvey_TextQuestionsSkipOptionScoreCheck()
        {
            // An option score of 150 would fail the range check; with TypeCode "text" it is saved
            // unchanged.
            var id = AddSurvey(NewSurvey("Texto", lowOption: 150, typeCode: "text"));
            Assert.Equal(150, ReadQuestions(id)[0].SurveyOptions.Max(o => o.Score));
        }

        [Fact]
        public void GetSurvey_ThroughNewContext_MapsQuestionsWithOptions()
        {
            var id = AddSurvey(NewSurvey("Lectura"));
            var survey = new SurveyService(Open()).GetSurvey(id);

            // Both mapping paths must give the same content.
            foreach (var dto in new[] { survey.MapToDto(), survey.AdaptToSurveyDto() })
            {
                Assert.Equal("Lectura", dto.Name);
                var questions = dto.SurveyQuestions.OrderBy(q => q.Order).ToList();
                Assert.Equal(new[] { 60, 40 }, questions.Select(q => q.Score));
                Assert.All(questions, q => Assert.Equal(new[] { 100, 50 }, q.SurveyOptions.OrderBy(o => o.Order).Select(o => o.Score)));
                // Two questions with two options each give four distinct positive option Ids, so
                // the mapped options keep their saved Ids.
                Assert.Equal(4, questions.SelectMany(q => q.SurveyOptions).Select(o => o.Id).Where(o => o > 0).Distinct().Count());
            }
        }

        [Fact]
        public void GetSurveyQuestionAndOption_ById()
        {
            var questions = ReadQuestions(AddSurvey(NewSurvey("Busqueda")));

            // questions[1] is the Order 2 question, "Pregunta 2". Option Order 2 of the first
            // question is "Bajo", and its SurveyQuestion navigation must load back to that
            // question.
            var question = new SurveyQuestionService(Open()).GetSurveyQuestion(questions[1].Id);
            var option = new SurveyOptionService(Open()).GetSurveyOption(OptionId(questions[0], 2));

            Assert.Equal(("Pregunta 2", 2), (question.Text, question.SurveyOptions.Count));
            Assert.Equal(("Bajo", questions[0].Id, "Pregunta 1"), (option.Text, option.SurveyQuestion.Id, option.SurveyQuestion.Text));
        }

        [Theory]
        [InlineData("Id", "2", "Beta")]
        [InlineData("Name", "mm", "Gamma")]
        [InlineData("Code", "BE", "Beta")]
        [InlineData("Active", "", "Alfa")]
        [InlineData("Desactive", "", "Gamma")]
        [InlineData("Create", "", "Beta")]
        [InlineData("Date", "UTC;0;UTC;UTC;UTC;;", "Alfa,Gamma")]
        public void QueryAndCountSurvey_Filter(string spec, string value, string expected)
        {
            // In the setup, Alfa is activated, Gamma is deactivated, and Beta is left untouched
            // with a ValidToDate 31 days back. Beta, the second survey saved in this fresh store,
            // is expected to have Id 2. "mm" matches only Gamma, and "BE" matches only the code
            // "BETA". The Date case expects Beta to be left out.
            var alfa = AddSurvey(NewSurvey("Alfa"));
            var beta = NewSurvey("Beta");
            beta.ValidToDate = DateTimeOffset.UtcNow.AddDays(-31);
            AddSurvey(beta);
            var gamma = AddSurvey(NewSurvey("Gamma"));
            new SurveyService(Open()).ActivateSurvey(new SurveyDto { Id = alfa });
            new SurveyService(Open()).DeactivateSurvey(new SurveyDto { Id = gamma });

            var filter = new FilterInfo { Spec = spec, Value = value };
            // Sorting by Name fixes the order of the two-survey result "Alfa,Gamma".
            var sort = new List<SortInfo> { new SortInfo { Field = "Name" } };
            var names = new SurveyService(Open()).QuerySurvey(0, 10, sort, filter).Select(s => s.Name);

            Assert.Equal(expected, string.Join(",", names));
            // CountSurvey must agree with the query: one for the single-name cases and two for the
            // Date case.
            Assert.Equal(expected.Split(',').Length, new SurveyService(Open()).CountSurvey(filter));
        }

        [Theory]
        [InlineData("Name", "Alfa,Beta,Gamma")]
        [InlineData("Code", "Beta,Gamma,Alfa")]
        [InlineData("CreatedDate", "Gamma,Beta,Alfa")]
        [InlineData("ActivatedDate", "Beta,Alfa,Gamma")]
        [InlineData("DesactivatedDate", "Alfa,Gamma,Beta")]
        public void QuerySurvey_SortsByFieldInBothDirectionsAndPages(string field, string ascending)
        {
            var start = DateTimeOffset.UtcNow;
            var ids = new Dictionary<string, int>();
            // Codes C, A, B and creation offsets of +2, +1 and 0 days give ascending Code order
            // Beta, Gamma, Alfa and CreatedDate order Gamma, Beta, Alfa.
            foreach (var (name, code, days) in new[] { ("Alfa", "C", 2), ("Beta", "A", 1), ("Gamma", "B", 0) })
            {
                var dto = NewSurvey(name);
                dto.Code = code;
                dto.CreatedDate = start.AddDays(days);
                ids[name] = AddSurvey(dto);
            }
            // Activation timestamps follow this call order, so ActivatedDate ascending is Beta,
            // Alfa, Gamma.
            foreach (var name in new[] { "Beta", "Alfa", "Gamma" })
                new SurveyService(Open()).ActivateSurvey(new SurveyDto { Id = ids[name] });
            // Deactivating in the order Alfa, Gamma, Beta sets the DesactivatedDate order; the
            // other cases leave that date unset.
            if (field == "DesactivatedDate")
                foreach (var (name, note) in new[] { ("Alfa", "z"), ("Gamma", "y"), ("Beta", "x") })
                    new SurveyService(Open()).DeactivateSurvey(new SurveyDto { Id = ids[name], DesactivatedNote = note });

            string Query(SortDirection direction, int pageIndex, int pageSize)
            {
                var sort = new List<SortInfo> { new SortInfo { Field = field, Direction = direction } };
                // A null filter returns all three surveys.
                return string.Join(",", new SurveyService(Open()).QuerySurvey(pageIndex, pageSize, sort, null).Select(s => s.Name));
            }

            var expected = ascending.Split(',');
            Assert.Equal(ascending, Query(SortDirection.Ascending, 0, 10));
            // Descending must give exactly the reverse, e.g. Gamma,Beta,Alfa for Name.
            Assert.Equal(string.Join(",", expected.Reverse()), Query(SortDirection.Descending, 0, 10));
            // Page index 1 with size 2 skips two of the three surveys, leaving only the last one
            // in ascending order.
            Assert.Equal(expected[2], Query(SortDirection.Ascending, 1, 2));
        }

        [Fact]
        public void UpdateSurvey_MapsFieldsAndReplacesQuestions()
        {
            var id = AddSurvey(NewSurvey("Antes"));
            // 70 + 30 keeps the sum at 100. First() is the Order 2 question, so after the update
            // Order 1 keeps "Pregunta 1" with 70 and Order 2 becomes "Nueva" with 30, which shows
            // the questions are replaced from the DTO.
            var update = NewSurvey("Despues", 70, 30);
            update.Id = id;
            update.SurveyQuestions.First().Text = "Nueva";
            new SurveyService(Open()).UpdateSurvey(update);

            var survey = new SurveyService(Open()).GetSurvey(id);
            Assert.Equal(("Despues", "DESPUES"), (survey.Name, survey.Code));
            Assert.Equal(new[] { ("Pregunta 1", 70), ("Nueva", 30) }, survey.SurveyQuestions.OrderBy(q => q.Order).Select(q => (q.Text, q.Score)));
        }

        [Fact]
        public void UpdateSurvey_WithoutNameOrWithBadScores_IsRejected()
        {
            var id = AddSurvey(NewSurvey("Nombre"));
            // An empty name throws BusinessRulesException, and its own Message property carries
            // the text.
            var error = Assert.Throws<BusinessRulesException>(() => new SurveyService(Open()).UpdateSurvey(new SurveyDto { Id = id, Name = "" }));
            Assert.Equal("La encuesta debe tener un nombre.", error.Message);
            var badScores = NewSurvey("Otro", 60, 30);
            badScores.Id = id;
            // 60 + 30 fails the sum rule with a plain Exception.
            var scoreError = Assert.Throws<Exception>(() => new SurveyService(Open()).UpdateSurvey(badScores));
            Assert.Equal("La sumatoria de los scores de las preguntas cargadas debe ser igual a 100.", scoreError.Message);
            // Neither rejected update was saved.
            Assert.Equal("Nombre", new SurveyService(Open()).GetSurvey(id).Name);
        }

        [Fact]
        public void ActivateAndDeactivateSurvey()
        {
            var first = AddSurvey(NewSurvey("Uno"));
            var second = AddSurvey(NewSurvey("Dos"));

            Assert.True(new SurveyService(Open()).ActivateSurvey(new SurveyDto { Id = first }));
            Assert.True(new SurveyService(Open()).DeactivateSurvey(new SurveyDto { Id = second, DesactivatedNote = " Cerrada " }));

            var activated = new SurveyService(Open()).GetSurvey(first);
            var deactivated = new SurveyService(Open()).GetSurvey(second);
            Assert.True(activated.ActivatedDate.HasValue);
            Assert.False(activated.DesactivatedDate.HasValue);
            // The note is saved trimmed.
            Assert.Equal("Cerrada", deactivated.DesactivatedNote);
            Assert.True(deactivated.DesactivatedDate.HasValue);

            // Swapping the states must leave the Active filter listing only Dos and Desactive only
            // Uno, so a later call replaces the earlier state. An empty sort list is accepted.
            new SurveyService(Open()).DeactivateSurvey(new SurveyDto { Id = first });
            new SurveyService(Open()).ActivateSurvey(new SurveyDto { Id = second });
            foreach (var (spec, expected) in new[] { ("Active", "Dos"), ("Desactive", "Uno") })
            {
                var filter = new FilterInfo { Spec = spec, Value = "" };
                Assert.Equal(expected, string.Join(",", new SurveyService(Open()).QuerySurvey(0, 10, new List<SortInfo>(), filter).Select(s => s.Name)));
            }
        }

        [Fact]
        public void AddListSurveyConsumer_SavesEachOnceWithItsId()
        {
            var id = AddSurvey(NewSurvey("Muestra"));
            var consumers = Sample(id, Guid.NewGuid(), Guid.NewGuid());

            // Each sampled consumer gets its own positive Id on save.
            Assert.Equal(2, consumers.Select(c => c.Id).Where(c => c > 0).Distinct().Count());
            var saved = new SurveyService(Open()).GetSurvey(id).SurveyConsumers;
            // The survey's SurveyConsumers navigation, loaded in a new context, holds the same
            // rows in Id order.
            Assert.Equal(consumers.Select(c => (c.Id, c.ConsumerId)), saved.OrderBy(c => c.Id).Select(c => (c.Id, c.ConsumerId)));
        }

        [Fact]
        public void AnswerSurvey_ScoresAndTakesNextSampledConsumer()
        {
            // Question scores are 35 (Order 1) and 65 (Order 2); option scores are 100 and 25.
            var id = AddSurvey(NewSurvey("Respuesta", 35, 65, 25));
            var questions = ReadQuestions(id);
            var consumerId = Guid.NewGuid();
            // The same GUID twice gives one consumer two slots.
            var slots = Sample(id, consumerId, consumerId).ToList();

            // Each option is weighted by its question score / 100. The first answer gives
            // 35×25/100 + 65×100/100 = 8.75 + 65 = 73.75, expected as 74. The second gives 35 +
            // 65×25/100 = 51.25, expected as 51.
            var first = Answer(id, consumerId, OptionId(questions[0], 2), OptionId(questions[1], 1));
            var second = Answer(id, consumerId, OptionId(questions[0], 1), OptionId(questions[1], 2));

            // Each answer takes the next unused slot: the first takes slots[0], the second
            // slots[1].
            Assert.Equal((74, slots[0].Id, consumerId), (first.ScoreValue, first.SurveyConsumerId, first.SurveyConsumer.ConsumerId));
            Assert.Equal((51, slots[1].Id), (second.ScoreValue, second.SurveyConsumerId));
            Assert.Equal(new[] { OptionId(questions[0], 2), OptionId(questions[1], 1) }, first.SurveyResponsesOption.Select(o => o.SurveyOptionId).OrderBy(o => o));
            // With both slots answered, a third answer fails with NotImplementedException.
            var error = Assert.Throws<NotImplementedException>(() => Answer(id, consumerId, OptionId(questions[0], 1)));
            Assert.Equal("No existe muestreo.", error.Message);
        }

        [Fact]
        public void GetAndQuerySurveyResponse()
        {
            var id = AddSurvey(NewSurvey("Lista"));
            var questions = ReadQuestions(id);
            var consumers = Sample(id, Guid.NewGuid(), Guid.NewGuid()).ToList();
            // Each consumer answers Alto on question 1 and Bajo on question 2: 60×100/100 +
            // 40×50/100 = 80.
            var answers = consumers.Select(c => Answer(id, c.ConsumerId, OptionId(questions[0], 1), OptionId(questions[1], 2))).ToList();

            var read = new SurveyResponseService(Open()).GetSurveyResponse(answers[1].Id).MapToDto();
            Assert.Equal((80, consumers[1].ConsumerId, 2), (read.ScoreValue, read.SurveyConsumer.ConsumerId, read.SurveyResponsesOption.Count));

            // Id descending puts the later answer first.
            var sort = new List<SortInfo> { new SortInfo { Field = "Id", Direction = SortDirection.Descending } };
            var all = new SurveyResponseService(Open()).QuerySurveyResponse(0, 10, sort, null).Select(r => r.MapToDto().Id);
            // The filter value is a SurveyConsumer row Id as text, which only the first answer is
            // tied to.
            var filter = new FilterInfo { Spec = "SurveyConsumerId", Value = consumers[0].Id.ToString() };
            var filtered = new SurveyResponseService(Open()).QuerySurveyResponse(0, 10, sort, filter).Select(r => r.Id);
            Assert.Equal(new[] { answers[1].Id, answers[0].Id }, all);
            Assert.Equal(new[] { answers[0].Id }, filtered);
        }
    }
}
