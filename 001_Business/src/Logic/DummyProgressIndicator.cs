/*
 * An IProgressIndicator whose methods all do nothing, assigned by the GoogleApi constructor so
 * progress calls need no real indicator.
 */
namespace Business.Logic
{
    public class DummyProgressIndicator : IProgressIndicator
    {
        public void NextMajorStep()
        {
        }

        public void NextMinorStep()
        {
        }

        public void SetStepCount(int max)
        {
        }

        public void AddToStepCount(int count)
        {
        }

        public void SetStatusText(string text)
        {
        }
    }
}
