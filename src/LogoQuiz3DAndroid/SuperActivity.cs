using Android.App;

namespace LogoQuiz3DAndroid
{
    /// <summary>
    /// The base of every screen but Question, which flushes Storage itself: leaving a screen writes
    /// the saved values, so that a restart finds them.
    /// </summary>
    public class SuperActivity : Activity
    {
        protected override void OnPause()
        {
            Storage.Flush();
            base.OnPause();
        }
    }
}
