/*
 * A Visual Studio debugger visualizer. Show takes the object being inspected, opens an empty form
 * titled with that object's ToString text, and shows it through the debugger's dialog service,
 * disposing the form afterwards. TestShowVisualizer hosts the same visualizer outside a debugging
 * session for trying it out.
 */
using System;
using Microsoft.VisualStudio.DebuggerVisualizers;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Torrinex.FileSyncer.Forms
{
    public class Visualizer1 : DialogDebuggerVisualizer
    {

        protected override void Show(IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider)
        {
            Object myObject = objectProvider.GetObject();
            using (System.Windows.Forms.Form form1 = new System.Windows.Forms.Form())
            {
                form1.Text= myObject.ToString ();
                windowService.ShowDialog(form1);
            }
        }

        /// <summary>
        /// testing your visualizer.
        /// </summary>
        /// <param name="objectToVisualize">The object to display in the visualizer.</param>
        public static void TestShowVisualizer(object objectToVisualize)
        {
            VisualizerDevelopmentHost visualizerHost = new VisualizerDevelopmentHost(objectToVisualize, typeof(Visualizer1));
            visualizerHost.ShowVisualizer();
        }
    }
}
