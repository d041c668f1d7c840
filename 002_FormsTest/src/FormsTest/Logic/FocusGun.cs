using System;
using System.Threading;
using System.Windows.Forms;

namespace FormsTest.Logic
{
    public class FocusGun
    {
        private bool _isRunning;
        private int _times;
        private int _ms;
        private Form _form;

        public FocusGun(Form form)
        {
            _form = form;
        }

        public void Start(int ms, int times)
        {
            _times = times;
            _ms = ms;

            Thread t = new Thread(Executer);
            t.Start();
        }

        private void Executer()
        {
            // A times value of zero or less means nothing runs; each pass sleeps ms before raising
            // the form.
            for(int i = 0; i < _times; i ++)
            {
                Thread.Sleep(_ms);
                // Invoke blocks this worker thread until BringToFront has run on the UI thread.
                // Once the form is closed or disposed it throws, and the remaining passes end.
                try
                {
                    _form.Invoke(new MethodInvoker(_form.BringToFront));
                }
                catch (InvalidOperationException)
                {
                    return;
                }
            }
        }

    }
}
