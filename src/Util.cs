/*
 * Static helpers that sound short tones through the Windows kernel32 Beep function and open a URL
 * in an outside program; they keep no state, so they can be called in any order.
 */
using System.Windows.Forms;
using System.Diagnostics;

namespace FeedExpress
{
    public class Util
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="Beep")]
        public static extern bool Beep(int nFrequency, int nDuration);

        public Util()
        {
        }

        public static void playSimpleBeep()
        {
            Beep(1000,50);
        }

        /// <summary>
        /// Plays four tones rising from 250 to 700 Hz, 750 ms in all; each Beep call returns only
        /// when its tone has ended.
        /// </summary>
        public static void playManyBeeps()
        {
            Beep(250,150);
            Beep(500,100);
            Beep(600,100);
            Beep(700,400);
        }

        public static void showUrlInBrowser(string url)
        {
            ProcessStartInfo psI = new ProcessStartInfo("IExplore.exe", url);
            psI.UseShellExecute = true;				   
            Process.Start(psI);		
        }

        public static void executeUrl(string url)
        {
            // On other platforms the URL itself is the file name, so the shell chooses the handler
            // by its scheme or extension.
            ProcessStartInfo psI = new ProcessStartInfo(url);
            // Mono hands no URL to the desktop's opener by itself.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
                psI = new ProcessStartInfo("xdg-open", "\"" + url + "\"");
            psI.UseShellExecute = true;				   
            Process.Start(psI);		
        }
    }
}
