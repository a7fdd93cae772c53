// Example of the libraries (README): one screen that opens the Wi-Fi picker (008) and holds a
// circular graph (002); the Logger (006) writes the picker's results to the console.
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CircularGraph;
using QuadaRix.Mobile.Logger;

namespace LibrariesExample
{
    [Application]
    public class ExampleApp : Application
    {
        public override void OnCreate()
        {
            base.OnCreate();
            // Application.OnCreate runs once, before the launcher activity is created, so console
            // logging is set up before any picker result can be logged.
            Logger.StartLogging(Console.Out);
        }
    }

    [Activity(Label = "Libraries", MainLauncher = true)]
    public class ExampleActivity : Activity
    {
        TextView _result;
        CheckBox _allowEnable;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.example);

            _result = FindViewById<TextView>(Resource.Id.result);
            _allowEnable = FindViewById<CheckBox>(Resource.Id.allow_enable);
            // Each click builds a new picker with HandleWifiResult as its callback and reads the
            // checkbox at that moment, so ticking it later affects only the next pick.
            FindViewById<Button>(Resource.Id.pick).Click += (sender, e) =>
                new WifiPicker.WifiPicker(this, HandleWifiResult, Resource.String.pick_title, Resource.String.password_title, Resource.String.no_password)
                    .ShowWifiPicker(_allowEnable.Checked);
            FindViewById<Button>(Resource.Id.settings).Click += (sender, e) => WifiPicker.WifiPicker.ShowWifiSettings(this);

            FindViewById<CircularGraphView>(Resource.Id.graph).Initialize(new IGraphPoint[] { new GraphPoint { Degree = 240, Feet = 20 } }, 240);
        }

        void HandleWifiResult(WifiPicker.WifiResult result)
        {
            // Only a success adds the SSID: the text is either the status alone or the status, ":
            // " and the SSID, and the same text goes to the log.
            _result.Text = result.Status + (result.IsSuccess() ? ": " + result.Ssid : "");
            Logger.Debug("Wi-Fi picker: " + _result.Text);
        }
    }
}
