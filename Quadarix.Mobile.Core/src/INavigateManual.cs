/*
 * Loads the manual screen and submits a changed manual view model asynchronously.
 */
using System.Threading.Tasks;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.Core
{
    public interface INavigateManual
    {
        Task LoadManual();
        Task SubmitManualChange(ManualViewModel model);
    }
}
