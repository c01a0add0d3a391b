using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CSharp_I_9124_Demo;

namespace I9124Tests
{
    /// <summary>
    /// The demo's window on the card stand-in, started on the sample bus file (a power-on), and
    /// driven through its own controls.
    /// </summary>
    sealed class Demo : IDisposable
    {
        public static void PowerOn()
        {
            Environment.SetEnvironmentVariable("I9124_BUS", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bus.txt"));
        }

        public readonly Form1 Form;

        public Demo()
        {
            PowerOn();
            Form = new Form1();
            Form.Show();
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
        }

        public string Text(string name)
        {
            return Get<Control>(name).Text;
        }

        /// <summary>Clicks the button; returns the texts of the message boxes it showed.</summary>
        public List<string> Click(string button, DialogResult answer = DialogResult.OK)
        {
            return Answering(answer, () => Get<Button>(button).PerformClick());
        }

        /// <summary>Runs act, closing each message box it shows with answer; returns their texts.</summary>
        public static List<string> Answering(DialogResult answer, Action act)
        {
            var texts = new List<string>();
            var field = typeof(Form).Assembly.GetTypes().First(t => t.Name == "MessageBoxForm")
                .GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType() == field.DeclaringType).ToList())
                    {
                        texts.Add((string)field.GetValue(box));
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                act();
            }
            return texts;
        }

        public void Activate()
        {
            Click("pbActivateModule");
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
