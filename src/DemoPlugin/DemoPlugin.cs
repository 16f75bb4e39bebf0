namespace DemoPlugin
{
#pragma warning disable CS0649 // This is example code, so we deliberately suppress that some fields are not assigned to.

    public class DemoPlugin
    {
        public DemoPlugin()
        {
        }

        private enum Label
        {
            ShowNothing,
            ShowLoginOk,
            ShowLoginFailed,
            ShowLogoutOk,
        }
    }
}
