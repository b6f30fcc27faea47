/*
 * Wraps an installation source view model as a selectable extra option. It adds a description
 * taken from the UI descriptor provider, and an install flag that also looks at the source's
 * direct children.
 */
using Prism.Mvvm;
using System.Linq;

namespace QuareFen.AppCenter.ViewModels
{
    public class AdditionalInstallationSourceViewModel : BindableBase
    {
        private readonly InstallationSourceViewModelBase installationSourceViewModelBase;
        private bool isSelected;

        public AdditionalInstallationSourceViewModel(InstallationSourceViewModelBase installationSourceViewModelBase, IInstallationSourceUiDescriptorProvider installationSourceUiDescriptorProvider)
        {
            this.installationSourceViewModelBase = installationSourceViewModelBase;

            // Reads through InstallationSourceViewModel, so the field must be assigned first. With
            // no descriptor, Description stays null.
            var installationSourceUiDescriptor = installationSourceUiDescriptorProvider.GetUiGescriptor(InstallationSourceViewModel.InstallationSource);

            if (installationSourceUiDescriptor != null)
            {
                Description = installationSourceUiDescriptor.AdditionalSourceDescription;
            }
        }

        public InstallationSourceViewModelBase InstallationSourceViewModel => installationSourceViewModelBase;

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public string Description { get; }

        /// <summary>
        /// True if the wrapped source or any direct child is not yet installed. Grandchildren
        /// aren't checked.
        /// </summary>
        public bool CanInstall => InstallationSourceViewModel.CanInstall || InstallationSourceViewModel.Children.Any(x => x.CanInstall);
    }
}
