/*
 * Runs SettingHelper with ExternalExecuteBox.exe and "/L" each time a repeating
 * System.Timers.Timer elapses, every Timer_Minute minutes.
 */
using System.Timers;

namespace Box.Model
{
    public class PassNICSLoginTimer
    {
        public int Timer_Minute { get; set; } = Common.Instance.UIThema.Timer_PassNICSLogin;

        private Timer NCIS_Timer = new Timer();

        public void SetTimer()
        {
            // Converts minutes to milliseconds, so 5 gives 300000; each SetTimer call adds another
            // Elapsed handler.
            NCIS_Timer.Interval = Timer_Minute * 60000;
            NCIS_Timer.Elapsed += Check_NCISLoginStatus;
            NCIS_Timer.Start();
        }

        public void StopTimer()
        {
            NCIS_Timer.Stop();
        }

        private void Check_NCISLoginStatus(object sender, ElapsedEventArgs e)
        {
            Common.Instance.SettingHelper("ExternalExecuteBox.exe", "/L", Common.Instance.StartUpPath, false);
        }
    }
}
