/*
 * Represents the standalone user: construction runs Initialize, which sets a fixed description
 * after the base setup, and then fetches the user's data at once.
 */
namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
    class SAUser : OfficeSystemUser
    {
        #region Constants
        private const string DESCRIPTION = "StandAlone Office System User";
        #endregion

        #region Constructor
        public SAUser() : base()
        {
            Initialize();
            Fetch();
        }

        protected override void Initialize()
        {
            base.Initialize();
            Description = DESCRIPTION;
        }
        #endregion

    }
}
