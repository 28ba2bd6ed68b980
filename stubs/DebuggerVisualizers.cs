// Stand-in for Microsoft.VisualStudio.DebuggerVisualizers, which ships with Visual Studio's debugger
// (a host program that is not rebuilt here). It holds only the members that Visualizer1 calls, so a
// visualizer can be shown outside a debugger through VisualizerDevelopmentHost.
using System;
using System.Windows.Forms;

namespace Microsoft.VisualStudio.DebuggerVisualizers
{
    /// <summary>
    /// Gives the visualizer the object to show.
    /// </summary>
    public interface IVisualizerObjectProvider
    {
        object GetObject();
    }

    /// <summary>
    /// Shows the visualizer's window.
    /// </summary>
    public interface IDialogVisualizerService
    {
        DialogResult ShowDialog(Form form);
    }

    /// <summary>
    /// Base class of a visualizer that shows a modal dialog.
    /// </summary>
    public abstract class DialogDebuggerVisualizer
    {
        protected internal abstract void Show(IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider);
    }

    /// <summary>
    /// Hosts a visualizer outside a debugger.
    /// </summary>
    public class VisualizerDevelopmentHost
    {
        private readonly object _Target;
        private readonly Type _VisualizerType;

        public VisualizerDevelopmentHost(object objectToVisualize, Type visualizer)
        {
            _Target = objectToVisualize;
            _VisualizerType = visualizer;
        }

        /// <summary>
        /// Creates the visualizer and shows the object through it.
        /// </summary>
        public void ShowVisualizer()
        {
            DialogDebuggerVisualizer visualizer = (DialogDebuggerVisualizer)Activator.CreateInstance(_VisualizerType);
            visualizer.Show(new DialogService(), new ObjectProvider(_Target));
        }

        private class ObjectProvider : IVisualizerObjectProvider
        {
            private readonly object _Target;

            public ObjectProvider(object target)
            {
                _Target = target;
            }

            public object GetObject()
            {
                return _Target;
            }
        }

        private class DialogService : IDialogVisualizerService
        {
            public DialogResult ShowDialog(Form form)
            {
                return form.ShowDialog();
            }
        }
    }
}
