/*
 * Lets tests reach into forms the way a user would. Field, Set, Get and Check read or change
 * private controls by reflection. Click and Call invoke a private handler through Closing. Closing
 * runs the handler while a 100 ms timer answers each modal window it opens, and returns the texts
 * of the windows it closed. TempDir and the two image writers make the files the tests feed in.
 * Parallel test runs are turned off because the timer looks at every open form in the process, so
 * tests running at once would close each other's windows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MapTiles.Tests
{
    /// <summary>
    /// Drives the screens as a user does: private handlers and boxes by reflection; every modal
    /// window a handler opens is answered from a timer: a file dialog gets the given file (or
    /// Cancel), any other (message boxes, the program's dialogs) is recorded and closed.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Takes public and non-public instance members, so private control fields and event
        /// handlers can be found by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Field<T>(object form, string name)
        {
            // An unknown name makes GetField return null, so the call fails with a
            // NullReferenceException; a field of the wrong type fails the cast.
            return (T)form.GetType().GetField(name, Any).GetValue(form);
        }

        public static void Set(object form, string box, string text)
        {
            Field<Control>(form, box).Text = text;
        }

        public static string Get(object form, string box)
        {
            return Field<Control>(form, box).Text;
        }

        public static void Check(object form, string box, bool value)
        {
            // Checked is looked up at run time, so this works for any control that has such a
            // property and throws for one that does not.
            object c = Field<object>(form, box);
            c.GetType().GetProperty("Checked").SetValue(c, value);
        }

        public static List<string> Click(object form, string handler, string file = null)
        {
            // Passes the form as sender and an empty EventArgs, which fits the usual (object,
            // EventArgs) click handler.
            return Call(form, handler, file, form, EventArgs.Empty);
        }

        public static List<string> Call(object form, string method, string file, params object[] args)
        {
            // The args must match the method's parameters in count and type; Invoke wraps anything
            // the handler throws, and Closing unwraps it.
            return Closing(() => form.GetType().GetMethod(method, Any).Invoke(form, args), file);
        }

        public static List<string> Closing(Action action, string file = null)
        {
            List<string> shown = new List<string>();
            // This is a WinForms timer, so it ticks on the UI thread; a modal window keeps pumping
            // messages while the handler waits on it, so the ticks still arrive.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                // A snapshot is taken with ToList, because closing a form changes OpenForms while
                // the loop runs.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    ComboBox name = f.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    // A modal window counts as a file dialog when it has an editable drop-down
                    // combo box and a button labelled Open.
                    if (name != null && f.Controls.OfType<Button>().Any(b => b.Text == "Open"))
                    {
                        // A null file clears the name and presses Cancel instead of Open.
                        name.Text = file ?? "";
                        f.Controls.OfType<Button>().First(b => b.Text == (file == null ? "Cancel" : "Open")).PerformClick();
                        continue;
                    }
                    // The texts are recorded before Close, while the controls still hold them.
                    shown.Add(Texts(f));
                    f.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the handler's own exception, so a test sees the real failure and not
                // the reflection wrapper.
                throw ex.InnerException;
            }
            finally
            {
                // The timer is stopped even when the action throws, so it cannot close windows
                // that belong to a later test.
                timer.Stop();
                timer.Dispose();
            }
            // Holds one entry for each closed window, in the order they were closed; tests often
            // expect exactly one.
            return shown;
        }

        /// <summary>
        /// A window's title, its own text fields and its control texts, one a line.
        /// </summary>
        static string Texts(Form f)
        {
            // Also reads the window's private string fields, so a message that is kept in a field
            // and not in a control still gets recorded.
            string all = f.Text;
            foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(fi => fi.FieldType == typeof(string)))
                all += "\n" + fi.GetValue(f);
            foreach (Control c in f.Controls)
                all += "\n" + c.Text;
            return all;
        }

        public static string TempDir()
        {
            // The N format gives 32 hex digits with no hyphens, so each call makes a new, empty
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "maptiles-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static byte[] Png(int width, int height, Color color)
        {
            using (Bitmap b = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(b))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(color);
                b.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A noisy picture whose tiles stay over the 2000 bytes of an empty tile, with a plain
        /// white top-left 256 square.
        /// </summary>
        public static void Picture(string file, int width, int height)
        {
            using (Bitmap b = new Bitmap(width, height))
            {
                // A fixed seed makes the noise, and so the sizes of the saved tiles, the same on
                // every run.
                Random r = new Random(1);
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        b.SetPixel(x, y, x < 256 && y < 256 ? Color.White : Color.FromArgb(r.Next(256), r.Next(256), r.Next(256)));
                b.Save(file, ImageFormat.Png);
            }
        }
    }
}
