/*
 * Bindable progress for an install: a value against a maximum that stays 100, a progress state,
 * and IsInstalling derived from that state.
 */
using QuareFen.AppCenter.Installations;
using Prism.Mvvm;

namespace QuareFen.AppCenter.ViewModels
{
    public class InstallationProgressViewModel : BindableBase
    {
        private uint value = default;
        private uint maximum = 100;
        private InstallationProgressState progressState;

        public uint Value { get => value; private set => SetProperty(ref this.value, value); }

        public uint Maximum { get => maximum; private set => SetProperty(ref maximum, value); }

        public InstallationProgressState ProgressState
        { 
            get => progressState; 
            set 
            { 
                if (SetProperty(ref progressState, value))
                {
                    // IsInstalling has no backing field, so its change is announced here, and only
                    // when the state really changes.
                    RaisePropertyChanged(nameof(IsInstalling));
                }
            }
        }

        public bool IsInstalling => ProgressState == InstallationProgressState.Preparing || ProgressState == InstallationProgressState.Processing;

        /// <summary>
        /// The percentage is stored as given and is not clamped to Maximum.
        /// </summary>
        public void Update(uint percentage, InstallationProgressState progressState)
        {
            Value = percentage;
            ProgressState = progressState;
        }

        /// <summary>
        /// Returns to value 0 and state None, which makes IsInstalling false.
        /// </summary>
        public void Reset()
        {
            Value = default;
            ProgressState = InstallationProgressState.None;
        }
    }
}
