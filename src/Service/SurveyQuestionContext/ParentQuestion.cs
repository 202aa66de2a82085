namespace VallaLio.Business.Survey.Service.SurveyQuestionContext
{
    /// <summary>
    /// Pregunta anterior; SurveyService le da su Id al guardar la pregunta
    /// </summary>
    public class ParentQuestion
    {
        /// <summary>
        /// Written as TriggerOptionsParentQuestion/SurveyOptionIds in the question's Data XML.
        /// </summary>
        public TriggerOptionsParentQuestion TriggerOptionsParentQuestion { get; set; }
    }
}
