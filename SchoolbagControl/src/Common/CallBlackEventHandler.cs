namespace SchoolbagControl.Common
{
    /// <summary>
    /// MainPage.CallBlackEvent: sender is the main page, e.Tag names the request.
    /// </summary>
    public delegate void CallBlackEventHandler(object sender, CallBlackEventArgs e);
}
