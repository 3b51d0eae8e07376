/*
 * Constructing a user runs Initialize then Fetch; the Initialize override only defers to the base.
 */
namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    class Noah4User : OfficeSystemUser
    {
        public Noah4User()
           : base()
        {
            Initialize();
            Fetch();
        }

        protected override void Initialize()
        {
            base.Initialize();
        }
    }
}
