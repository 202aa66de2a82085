/*
 * Manages surveys through one shared IDataContext. It queries surveys with sorting and filter
 * specifications, creates, updates, activates and deactivates them, and records answers through
 * SurveyResponseService. Write methods stage changes on the Survey view and then call
 * context.ApplyChanges. Adding and updating save the survey first and then append its questions
 * one at a time, saving after each one so that every question can point at the Id and option Ids
 * of the question before it. Score rules are checked before a new or changed survey is mapped, and
 * each question's settings are stored as XML serialized from SurveyQuestionConfiguration.
 */
using VallaLio.Seed.NLayer;
using VallaLio.Seed.NLayer.Data;
using VallaLio.Seed.NLayer.Data.Ordering;
using VallaLio.Seed.NLayer.Domain.Specification;
using VallaLio.Seed.NLayer.ExceptionHandling;
using System;
using System.Collections.Generic;
using VallaLio.Business.Survey.Domain.SurveyQuestionContext;
using System.Linq;
using VallaLio.Seed.NLayer.Domain;
using VallaLio.Business.Survey.Service.SurveyContext;
using VallaLio.Business.Survey.Service.SurveyOptionContext;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using VallaLio.Business.Survey.Service.SurveyQuestionContext;
using VallaLio.Business.Survey.Service.SurveyResponseContext;
using VallaLio.Business.Survey.Domain.SurveyResponseContext;
using SurveyQuestionAdapter = VallaLio.Business.Survey.Domain.SurveyQuestionContext.SurveyQuestionAdapter;

namespace VallaLio.Business.Survey.Domain.SurveyContext
{
    public class SurveyService
    {
        #region Private Members

        /// <summary>
        /// Data context used when the service is instantiated.
        /// </summary>      
        private readonly IDataContext context;

        /// <summary>
        /// Gets the Survey View
        /// </summary>
        private IDataView<Survey, int> ViewSurvey
        {
            get
            {
                // A view is requested from the context on each access rather than cached in a
                // field.
                return context.GetView<Survey, int>();
            }
        }

        private IDataView<SurveyQuestion, int> SurveyQuestionsView
        {
            get
            {
                // Used to look up existing questions by their text when reconciling a survey's
                // question list.
                return context.GetView<SurveyQuestion, int>();
            }
        }

        #endregion Private Members


        #region Constructor

        /// <summary>
        /// Instantiates the service with the specified context.
        /// </summary>
        public SurveyService(IDataContext context)
        {
            this.context = context;
        }

        #endregion Constructor


        #region Public Methods       

        /// <summary>
        /// Returns the required Survey instance.
        /// </summary>
        /// <param name="surveyId">The unique identifier for the required Survey.</param>
        /// <returns>An Survey instance.</returns>
        public Survey GetSurvey(int surveyId)
        {
            // EnableSurvey and DisableSurvey also use this lookup to load the entity they change.
            return ViewSurvey.Get(surveyId);
        }

        /// <summary>
        /// Sort items are kept in the order given. Any field name other than Name, Code,
        /// ActivatedDate, CreatedDate or DesactivatedDate adds no expression. The filter
        /// specification is the same one CountSurvey uses, so a page and its total count are
        /// filtered alike.
        /// </summary>
        public IEnumerable<Survey> QuerySurvey(int pageIndex, int pageSize, ICollection<SortInfo> sortInfo, FilterInfo filterInfo)
        {

            IList<IOrderByExpression<Survey>> sortExpressions = new List<IOrderByExpression<Survey>>();
            foreach (var sortItem in sortInfo)
            {

                // The checks are separate ifs rather than else-ifs, but a field can equal at most
                // one of these names, so each sort item yields zero or one expression.
                if (sortItem.Field.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                {
                    sortExpressions.Add(new OrderByExpression<Survey, string>(pt => pt.Name, sortItem.Direction));
                }
                if (sortItem.Field.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                {
                    sortExpressions.Add(new OrderByExpression<Survey, string>(pt => pt.Code, sortItem.Direction));
                }
                if (sortItem.Field.Equals("ActivatedDate", StringComparison.InvariantCultureIgnoreCase))
                {
                    sortExpressions.Add(new OrderByExpression<Survey, DateTimeOffset?>(pt => pt.ActivatedDate, sortItem.Direction));
                }
                if (sortItem.Field.Equals("CreatedDate", StringComparison.InvariantCultureIgnoreCase))
                {
                    sortExpressions.Add(new OrderByExpression<Survey, DateTimeOffset?>(pt => pt.CreatedDate, sortItem.Direction));
                }
                if (sortItem.Field.Equals("DesactivatedDate", StringComparison.InvariantCultureIgnoreCase))
                {
                    sortExpressions.Add(new OrderByExpression<Survey, DateTimeOffset?>(pt => pt.DesactivatedDate, sortItem.Direction));
                }
            }

            //get Survey filtered and paged
            return ViewSurvey.Query(
                                pageIndex,
                                pageSize,
                                sortExpressions.ToArray(), GetSurveySpecification(filterInfo));

        }

        public Survey AddSurvey(SurveyDto surveyInfo)
        {
            var entity = NewSurvey(surveyInfo);
            // The survey is saved here, before any question is attached to it.
            context.ApplyChanges();
            AddSurveyQuestions(surveyInfo, ref entity);
            return entity;
        }

        /// <summary>
        /// Appends each DTO question, in ascending Order, as a new SurveyQuestion linked to the
        /// question before it. It does nothing when the DTO has no questions. Example with Orders
        /// 1, 2, 3: question 1 gets no parent, question 2 names question 1 as its parent with
        /// question 1's option ids as triggers, and question 3 names question 2 the same way.
        /// </summary>
        public void AddSurveyQuestions(SurveyDto surveyInfo, ref Survey survey)
        {

            if (surveyInfo.SurveyQuestions != null && surveyInfo.SurveyQuestions.Any())
            {
                SurveyQuestion previousQuestion = null;
                foreach (var surveyQuestion in surveyInfo.SurveyQuestions.OrderBy(x => x.Order))
                {
                    // Ids and option back-links are reset so the mapped question and its options
                    // become new entities rather than references to existing rows. This also
                    // changes the caller's DTO.
                    surveyQuestion.Id = 0;
                    foreach (var surveyOption in surveyQuestion.SurveyOptions)
                    {
                        surveyOption.Id = 0;
                        surveyOption.SurveyQuestion = null;
                        surveyOption.SurveyQuestionId = 0;
                    }
                    surveyQuestion.Data = GetXmlData(surveyQuestion, previousQuestion);

                    if (previousQuestion != null)
                    {
                        // The serialized XML carries no parent Id, so the previous question's Id
                        // is added as an attribute to each ParentQuestion opening tag by plain
                        // text replacement.
                        surveyQuestion.Data = surveyQuestion.Data.Replace("<ParentQuestion>", string.Format("<ParentQuestion Id=\"{0}\">", previousQuestion.Id));
                    }

                    var questionEntity = SurveyQuestionAdapter.MapToNewDomainEntity(surveyQuestion);
                    survey.SurveyQuestions.Add(questionEntity);
                    ViewSurvey.Modify(survey);
                    // Saving inside the loop gives Ids to this question and its options. The next
                    // iteration reads those Ids through previousQuestion when it builds its parent
                    // link.
                    context.ApplyChanges();
                    previousQuestion = questionEntity;
                }
            }
       }

        /// <summary>
        /// ModifySurvey clears the stored questions when the DTO carries a question list, and
        /// AddSurveyQuestions then rebuilds them as new entities with fresh parent links. When the
        /// list is null, the stored questions are kept and nothing is added.
        /// </summary>
        public Survey UpdateSurvey(SurveyDto surveyInfo)
        {
            var entity = ModifySurvey(surveyInfo);
            context.ApplyChanges();
            AddSurveyQuestions(surveyInfo, ref entity);
            return entity;
        }

        public SurveyResponseDto AnswerSurvey(SurveyResponseDto surveyResponse)
        {
            // The response service is built over this service's own context.
            var surveyResponseService = new SurveyResponseService(context);
            return Service.SurveyContext.SurveyResponseAdapter.AdaptToSurveyResponseDto(surveyResponseService.AddSurveyResponse(surveyResponse));
        }

        /// <summary>
        /// EnableSurvey stamps ActivatedDate with the current UTC time and clears DesactivatedDate.
        /// The returned flag reports whether that stamp is present after saving.
        /// </summary>
        public bool ActivateSurvey(SurveyDto surveyInfo)
        {
            var entity = EnableSurvey(surveyInfo);
            context.ApplyChanges();
            return entity.ActivatedDate.HasValue;
        }

        /// <summary>
        /// Mirrors ActivateSurvey: DesactivatedDate is stamped and ActivatedDate is cleared. After
        /// either call, the Active and Desactive filters cannot both match the same survey.
        /// </summary>
        public bool DeactivateSurvey(SurveyDto surveyInfo)
        {
            var entity = DisableSurvey(surveyInfo);
            context.ApplyChanges();
            return entity.DesactivatedDate.HasValue;
        }       

        public int CountSurvey(FilterInfo filterInfo)
        {
            // Applies the same specification as QuerySurvey, without paging or sorting.
            return ViewSurvey.Count(GetSurveySpecification(filterInfo));
        }
        #endregion Public Methods

        #region Private Methods     

        /// <summary>
        /// Performs primary Survey validations.
        /// </summary>
        /// <param name="survey">The Survey to validate.</param>
        private static void ValidateSurvey(SurveyDto survey)
        {
            // Rejects a null DTO, or a null or empty name, with a BusinessRulesException. A name
            // made only of spaces passes this check.
            if (survey == null)
            {
                throw new BusinessRulesException { Message = "La encuesta no existe." };
            }

            if (String.IsNullOrEmpty(survey.Name))
            {
                throw new BusinessRulesException { Message = "La encuesta debe tener un nombre." };
            }
        }

        /// <summary>
        /// Starts from TrueSpecification, so a null filter, a null Value, a null Spec or an
        /// unrecognised Spec name yields a specification that matches every survey. Spec names are
        /// compared case-insensitively, and at most one branch can match, which is ANDed onto the
        /// true specification.
        /// </summary>
        private static Specification<Survey> GetSurveySpecification(FilterInfo filterInfo)
        {
            //specification for Survey
            Specification<Survey> surveySpecification = new TrueSpecification<Survey>();

            if (filterInfo != null && filterInfo.Value != null)
            {
                if (filterInfo.Spec == null)
                {
                    return surveySpecification;
                }

                if (filterInfo.Spec.Equals("Id", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Value must parse as an integer: "12" filters to Id 12, while "abc" makes
                    // int.Parse throw a FormatException.
                    surveySpecification = surveySpecification & SpecSurveyById(int.Parse(filterInfo.Value));
                }

                if (filterInfo.Spec.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
                {
                    surveySpecification = surveySpecification & SpecSurveyByName(filterInfo.Value);
                }

                if (filterInfo.Spec.Equals("Code", StringComparison.InvariantCultureIgnoreCase))
                {
                    surveySpecification = surveySpecification & SpecSurveyByCode(filterInfo.Value);
                }

                if (filterInfo.Spec.Equals("Active", StringComparison.InvariantCultureIgnoreCase))
                {
                    surveySpecification = surveySpecification & SpecSurveyByActive();
                }

                if (filterInfo.Spec.Equals("Desactive", StringComparison.InvariantCultureIgnoreCase))
                {
                    surveySpecification = surveySpecification & SpecSurveyByDesactive();
                }

                if (filterInfo.Spec.Equals("Create", StringComparison.InvariantCultureIgnoreCase))
                {
                    surveySpecification = surveySpecification & SpecSurveyByCreated();
                }

                if (filterInfo.Spec.Equals("Date", StringComparison.OrdinalIgnoreCase))
                {
                    // For this spec, Value is a TimeZoneInfo in its serialized string form, not a
                    // date.
                    var tz = TimeZoneInfo.FromSerializedString(filterInfo.Value);
                    surveySpecification = surveySpecification & SpecSurveyByDate(tz);
                }
            }

            return surveySpecification;
        }

        /// <summary>
        /// Matches deactivated surveys: DesactivatedDate is set and ActivatedDate is cleared, the
        /// state that DisableSurvey leaves.
        /// </summary>
        private static Specification<Survey> SpecSurveyByDesactive()
        {
            return new DirectSpecification<Survey>(p => p.ActivatedDate == null && p.DesactivatedDate != null);
        }

        private static Specification<Survey> SpecSurveyByCreated()
        {
            // Matches surveys that have a creation date and neither an activation date nor a
            // deactivation date.
            return new DirectSpecification<Survey>(p => p.CreatedDate != null && p.ActivatedDate == null && p.DesactivatedDate == null);
        }

        private static Specification<Survey> SpecSurveyByCode(string value)
        {
            // Code filtering is a prefix match, while Name filtering uses a substring match.
            return new DirectSpecification<Survey>(c => c.Code.StartsWith(value));
        }

        private static Specification<Survey> SpecSurveyById(int value)
        {
            return new DirectSpecification<Survey>(c => c.Id.Equals(value));
        }
        private static Specification<Survey> SpecSurveyByName(string value)
        {
            return new DirectSpecification<Survey>(c => c.Name.Contains(value));
        }

        private static Specification<Survey> SpecSurveyByActive()
        {
            // Matches active surveys, the state that EnableSurvey leaves.
            return new DirectSpecification<Survey>(p => p.ActivatedDate!= null && p.DesactivatedDate == null);
        }

        private static Specification<Survey> SpecSurveyByDate(TimeZoneInfo timeZone)
        {
            // BaseUtcOffset is the zone's standard offset, so daylight-saving shifts are not
            // applied. Example: at 12:00 UTC with a base offset of -03:00, the cutoff is 09:00
            // thirty days earlier, and a survey matches when its ValidToDate is on or after that
            // cutoff.
            DateTime fromDate = DateTime.UtcNow.Add(timeZone.BaseUtcOffset).AddDays(-30); // we substract 30 days to the date
            return new DirectSpecification<Survey>(c => c.ValidToDate >= fromDate);
        }       

        private Survey NewSurvey(SurveyDto surveyInfo)
        {
            // Question scores are validated and the DTO's text fields are trimmed in place before
            // any field is copied. Questions are not copied here; AddSurveyQuestions adds them
            // later.
            SurveyValidateScoreValue(surveyInfo);
            TrimSurvey(surveyInfo);
            var survey = new Survey
            {
                Name = surveyInfo.Name,
                Code = surveyInfo.Code,
                Description = surveyInfo.Description,
                DesactivatedDate = surveyInfo.DesactivatedDate,
                ActivatedDate = surveyInfo.ActivatedDate,
                CreatedDate = surveyInfo.CreatedDate,
                DesactivatedNote = surveyInfo.DesactivatedNote,
                ValidSinceDate = surveyInfo.ValidSinceDate,
                ValidToDate = surveyInfo.ValidToDate,
                CreateForUser = surveyInfo.CreateForUser
            };

            // The entity is only staged on the view until the caller runs ApplyChanges.
            this.ViewSurvey.Add(survey);

            return survey;
        }

        private Survey EnableSurvey(SurveyDto surveyInfo)
        {

            // Only the two activation dates change; every other DTO field is ignored.
            var survey = GetSurvey(surveyInfo.Id);
            survey.ActivatedDate = DateTimeOffset.UtcNow;
            survey.DesactivatedDate = null;
            ViewSurvey.Modify(survey);
            return survey;
        }

        private Survey DisableSurvey(SurveyDto surveyInfo)
        {
            var survey = GetSurvey(surveyInfo.Id);
            // Trimming the DTO turns a blank note into null before it is stored.
            TrimSurvey(surveyInfo);
            survey.DesactivatedNote = surveyInfo.DesactivatedNote;
            survey.DesactivatedDate = DateTimeOffset.UtcNow;
            survey.ActivatedDate = null;
            ViewSurvey.Modify(survey);

            return survey;
        }

        private Survey ModifySurvey(SurveyDto surveyInfo)
        {
            //get survey
            var survey = ViewSurvey.Get(surveyInfo.Id);
            // When the DTO carries no question list, the score rules are checked against the
            // stored survey's questions instead, adapted to a DTO.
            SurveyValidateScoreValue(surveyInfo.SurveyQuestions != null ? surveyInfo : survey.AdaptToSurveyDto());

            ValidateSurvey(surveyInfo);
            // Copies the DTO onto the loaded entity. After that, only the question list remains
            // for the caller to rebuild.
            surveyInfo.MapToDomainEntity(survey);
            if (surveyInfo.SurveyQuestions != null)
                survey.SurveyQuestions.Clear();
            ViewSurvey.Modify(survey);
            return survey;
        }
        private static void TrimSurvey(SurveyDto surveyInfo)
        {
            // Null or whitespace-only text becomes null, and any other text is trimmed. The DTO
            // itself is changed.
            surveyInfo.Name = string.IsNullOrWhiteSpace(surveyInfo.Name) ? null : surveyInfo.Name.Trim();
            surveyInfo.Code = string.IsNullOrWhiteSpace(surveyInfo.Code) ? null : surveyInfo.Code.Trim();
            surveyInfo.Description = string.IsNullOrWhiteSpace(surveyInfo.Description) ? null : surveyInfo.Description.Trim();
            surveyInfo.DesactivatedNote = string.IsNullOrWhiteSpace(surveyInfo.DesactivatedNote) ? null : surveyInfo.DesactivatedNote.Trim();
        }

        private void UpdateSurveyQuestions(Survey survey, SurveyDto surveyDto)
        {
            // Stored questions whose Id is absent from the DTO are collected first and removed
            // only after the insertions.
            var questionsRemoved = survey.SurveyQuestions.Where(p => surveyDto.SurveyQuestions.All(p2 => p2.Id != p.Id)).ToList();
            var questionsInserted = surveyDto.SurveyQuestions.Where(t => t.Id == 0).ToList();
            foreach (var dto in questionsInserted)
            {
                // A new DTO question whose text matches an existing question, compared
                // case-insensitively in the current culture, reuses that question instead of
                // creating a new one.
                var surveyQuestion = this.SurveyQuestionsView.GetFirst(t => t.Text.Equals(dto.Text, StringComparison.CurrentCultureIgnoreCase));
                if (surveyQuestion != null)
                {
                    survey.SurveyQuestions.Add(surveyQuestion);
                }
                else
                {
                    survey.SurveyQuestions.Add(SurveyQuestionAdapter.MapToNewDomainEntity(dto));
                }
            }

            foreach (var surveyQuestion in questionsRemoved)
            {
                survey.SurveyQuestions.Remove(surveyQuestion);
            }
        }

        /// <summary>
        /// Sums every question's Score, text questions included, and requires a total of exactly
        /// 100 whenever there is at least one question. An empty list passes. Example: scores 50,
        /// 30 and 20 pass, while 50, 30 and 10 total 90 and throw.
        /// </summary>
        private void SurveyValidateScoreValue(SurveyDto surveyInfo)
        {
            int scoreSum = 0;
            foreach (var question in surveyInfo.SurveyQuestions)
            {
                int questionScore = question.Score;
                // For any type code other than the exact string "text", each option score must lie
                // between 0 and 100 inclusive.
                if (question.TypeCode != "text") // En encuentas de opciones se valida que las opciones sean positivas y no excedan 100.
                {
                    if (question.SurveyOptions.Any(op => op.Score < 0))
                    {
                        throw new Exception("Al menos uno de los score de las opciones tiene un valor menor a 0.");
                    }
                    if (question.SurveyOptions.Any(op => op.Score > 100))
                    {
                        throw new Exception("Al menos uno de los score de las opciones tiene un valor mayor a 100");
                    }
                }
                scoreSum += questionScore;
            }
            if (surveyInfo.SurveyQuestions.Count() > 0 && scoreSum != 100)
            {
                throw new Exception("La sumatoria de los scores de las preguntas cargadas debe ser igual a 100.");
            }
        }

        /// <summary>
        /// Builds the configuration from the question's answer limits, orientation and Required
        /// flag. When there is a previous question, it adds a single parent whose trigger options
        /// are all of that question's saved option Ids.
        /// </summary>
        private string GetXmlData(SurveyQuestionDto question, SurveyQuestion previousQuestion)
        {
            var surveyQuestionConfiguration = new SurveyQuestionConfiguration
            {
                MaxAnswerRequired = question.MaxAnswerRequired,
                MinAnswerRequired = question.MinAnswerRequired,
                OptionsOrientation = question.OptionsOrientation,
                Required = question.Required,
            };


            if (previousQuestion != null)
            {
                surveyQuestionConfiguration.ParentQuestions = new List<ParentQuestion>() {
                        new ParentQuestion() {
                             TriggerOptionsParentQuestion = new TriggerOptionsParentQuestion() {
                                SurveyOptionIds = previousQuestion.SurveyOptions.Select(x => x.Id).ToList()
                            }
                        }
                    };
            }

            return GetXmlFromObject(surveyQuestionConfiguration);
        }

        /// <summary>
        /// Serializes with an empty namespace mapping, which stops XmlSerializer from adding its
        /// default xsi and xsd declarations. The XML declaration is also omitted, so the string is
        /// a bare element that AddSurveyQuestions can edit by text replacement.
        /// </summary>
        private string GetXmlFromObject<T>(T obj)
        {
            var ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            StringWriter stringWriter = new StringWriter();
            string result = string.Empty;
            using (XmlWriter writer = XmlWriter.Create(stringWriter, new XmlWriterSettings() { OmitXmlDeclaration = true }))
            {
                xmlSerializer.Serialize(writer, obj, ns);
                result = stringWriter.ToString();
            }
            return result;
        }
        #endregion Private Methods

    }
}
