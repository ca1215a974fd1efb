namespace SchoolbagControl.AppResource {
    /// <summary>
    /// The argument type of GetContentCompletedEventHandler. No GetContent call raises that event,
    /// so the class has no members.
    /// </summary>
    public class GetContentCompletedEventArgs : System.EventArgs {
    }
}
