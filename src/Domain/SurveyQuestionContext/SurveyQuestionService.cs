/*
 * Reads SurveyQuestion entities by id through an injected IDataContext. It follows the same
 * pattern as the option service, asking the context for a fresh view on each access.
 */
namespace VallaLio.Business.Survey.Domain.SurveyQuestionContext
{
	using VallaLio.Seed.NLayer.Data;
    using VallaLio.Seed.NLayer.Domain;
    using VallaLio.Business.Survey.Domain.SurveyOptionContext;

	public class SurveyQuestionService
	{
        #region Builders
		private readonly IDataContext context ;  

		public SurveyQuestionService(IDataContext context)
		{
			this.context = context; 
		}
		#endregion

		#region Properties
		private IDataView<SurveyQuestion, int> SurveyQuestionView
		{
			// The view is taken from the context on every call and not cached in this class.
			get { return context.GetView<SurveyQuestion, int>();}
		} 
		#endregion

        #region Methods
		
		public SurveyQuestion GetSurveyQuestion(int surveyQuestionId)
		{
			// Returns whatever the view's Get gives for this id, with no further checks or
			// mapping.
			return SurveyQuestionView.Get(surveyQuestionId);
        }

        #endregion
    }
}
