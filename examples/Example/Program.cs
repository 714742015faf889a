using System;
using System.Drawing;
using priteVex;

namespace Example
{
    /// <summary>
    /// The example's settings: each public property is one key of the file.
    /// </summary>
    public class AppSetting : Setting
    {
        public string UserName { get; set; } = "";
        public int Runs { get; set; }
        public bool Sound { get; set; } = true;
        public Color Theme { get; set; } = Color.SteelBlue;
        public DateTime LastRun { get; set; }

        public override void AfterLoad() { Console.WriteLine("Loaded " + filename); }
        public override void AfterSave() { Console.WriteLine("Saved " + filename); }
    }

    public static class Program
    {
        /// <summary>
        /// Loads the file named on the command line (.xml or .ini), or Setting.xml beside the
        /// program, counts this run, saves and prints the settings.
        /// </summary>
        public static void Main(string[] args)
        {
            var setting = new AppSetting();
            if (args.Length > 0) setting.Load(args[0]);
            else setting.Load();

            setting.Runs++;
            setting.LastRun = DateTime.Now;
            setting.Save();
            Console.WriteLine(setting.ToString());
        }
    }
}
