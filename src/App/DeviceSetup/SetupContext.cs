namespace App.DeviceSetup
{
    /// <summary>
    /// Summary description for SetupContext.
    /// </summary>
    internal sealed class SetupContext
    {
    }
}
