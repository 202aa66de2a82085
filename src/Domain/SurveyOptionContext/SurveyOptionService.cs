/*
 * Reads SurveyOption entities by id through an injected IDataContext. The view is asked of the
 * context each time it is used and is not kept in a field.
 */
namespace VallaLio.Business.Survey.Domain.SurveyOptionContext
{
    using VallaLio.Seed.NLayer.Data;
    using VallaLio.Seed.NLayer.Domain;
    using VallaLio.Business.Survey.Service;

    public class SurveyOptionService
    {
        #region Builders

        private readonly IDataContext context;

        public SurveyOptionService(IDataContext context)
        {
            this.context = context;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Each access calls GetView again, so the service holds only the context, and the lifetime
        /// of the view belongs to that context.
        /// </summary>
        private IDataView<SurveyOption, int> SurveyOptionView
        {
            get { return context.GetView<SurveyOption, int>(); }
        }
        #endregion

        #region Methods

        public SurveyOption GetSurveyOption(int surveyOptionId)
        {
            return SurveyOptionView.Get(surveyOptionId);
        }

        #endregion
    }
}
