/*
 * Error kinds that GetErrorMessage turns into translated titles and messages.
 */
namespace Quadarix.Mobile.Core
{
	public enum ErrorType
	{
		WiringError,
		ValveError,
		RotorError,
		ServerError,
		NoServerError,
		CalibrationError,
		FlowError,
		NoSprinkler,
		NoController,
		MemoryError
	}
}
