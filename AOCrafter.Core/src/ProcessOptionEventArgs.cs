/*
 * Carries the ProcessOption that a menu choice refers to; it does not derive from EventArgs.
 */
namespace AOCrafter.Core
{
    public class ProcessOptionEventArgs
    {
        private ProcessOption mOption;

        public ProcessOptionEventArgs(ProcessOption option)
        {
            this.mOption = option;
        }

        public ProcessOption Option
        {
            get
            {
                return this.mOption;
            }
        }
    }
}
