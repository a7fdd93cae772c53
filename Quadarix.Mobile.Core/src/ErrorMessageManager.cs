/*
 * Turns zone-position statuses, sprinkler-health errors and ErrorType values into a translated
 * title and message for display. The two From methods map their view-model enums onto ErrorType
 * and delegate to GetErrorMessage. GetErrorMessage looks up a title key and a matching solution
 * key through the injected translator. An unmapped view-model value makes the From methods return
 * null. An ErrorType with no case makes GetErrorMessage return an ErrorMessage whose Title and
 * Message are both null, so callers must handle both outcomes.
 */
namespace Quadarix.Mobile.Core
{
    public class ErrorMessageManager
    {
        private const string ERROR_FORMATTED = "error_title_formatted";
        /// <summary>
        /// Translation keys for error titles; each is passed to the translator, never shown as is.
        /// </summary>
        private const string ERROR_CALIBRATION = "error_calibration";
        private const string ERROR_FLOW = "error_flow";
        private const string ERROR_NO_SERVER = "error_no_server";
        private const string ERROR_SERVER = "error_server";
        private const string ERROR_ROTOR = "error_rotor";
        private const string ERROR_VALVE = "error_valve";
        private const string ERROR_WIRING = "error_wiring";
        private const string ERROR_NO_CONTROLLER = "error_no_controller";
        private const string ERROR_MEMORY = "error_memory";
        private const string ERROR_NO_SPRINKLER = "error_no_sprinkler";
        /// <summary>
        /// Translation keys for the matching explanatory text, used as the message body.
        /// </summary>
        private const string ERROR_SOLUTION_WIRING = "error_solution_wiring";
        private const string ERROR_SOLUTION_VALVE = "error_solution_valve";
        private const string ERROR_SOLUTION_ROTOR = "error_solution_rotor";
        private const string ERROR_SOLUTION_SERVER = "error_solution_server";
        private const string ERROR_SOLUTION_NO_SERVER = "error_solution_no_server";
        private const string ERROR_SOLUTION_CALIBRATION = "error_solution_calibration";
        private const string ERROR_SOLUTION_FLOW = "error_solution_flow";
        private const string ERROR_SOLUTION_NO_CONTROLLER = "error_solution_no_controller";
        private const string ERROR_SOLUTION_MEMORY = "error_solution_memory";
        private const string ERROR_SOLUTION_NO_SPRINKLER = "error_solution_no_sprinkler";

        /// <summary>
        /// Set once in the constructor and used for every title and message lookup.
        /// </summary>
        private ITranslator _translator;
        public ErrorMessageManager(ITranslator translator)
        {
            _translator = translator;
        }

        /// <summary>
        /// Checks the status against six values in turn and returns at the first match. For
        /// example, FlowError maps to ErrorType.FlowError, whose title comes from "error_flow" and
        /// whose message comes from "error_solution_flow". Any other status returns null.
        /// </summary>
        public ErrorMessage GetErrorMessageFromZonePosition(ViewModels.ZonePositionStatus status)
        {
            if (status == ViewModels.ZonePositionStatus.ServerError)
            {
                return GetErrorMessage(ErrorType.ServerError);
            }
            if (status == ViewModels.ZonePositionStatus.NoServer)
            {
                return GetErrorMessage(ErrorType.NoServerError);
            }
            if (status == ViewModels.ZonePositionStatus.CalibrationError)
            {
                return GetErrorMessage(ErrorType.CalibrationError);
            }
            if (status == ViewModels.ZonePositionStatus.FlowError)
            {
                return GetErrorMessage(ErrorType.FlowError);
            }
            if (status == ViewModels.ZonePositionStatus.NoSprinkler)
            {
                return GetErrorMessage(ErrorType.NoSprinkler);
            }
            if (status == ViewModels.ZonePositionStatus.NoController)
            {
                return GetErrorMessage(ErrorType.NoController);
            }
            return null;
        }

        /// <summary>
        /// A null argument is treated as a missing sprinkler rather than as a healthy one. Values
        /// other than the four listed return null.
        /// </summary>
        public ErrorMessage GetErrorMessageFromSprinklerHealth(ViewModels.SprinklerHealthError? error)
        {
            if (!error.HasValue)
            {
                return GetErrorMessage(ErrorType.NoSprinkler);
            }
            if (error == ViewModels.SprinklerHealthError.Wiring)
            {
                return GetErrorMessage(ErrorType.WiringError);
            }
            if (error == ViewModels.SprinklerHealthError.Valve)
            {
                return GetErrorMessage(ErrorType.ValveError);
            }
            if (error == ViewModels.SprinklerHealthError.Rotor)
            {
                return GetErrorMessage(ErrorType.RotorError);
            }
            if (error == ViewModels.SprinklerHealthError.Memory)
            {
                return GetErrorMessage(ErrorType.MemoryError);
            }

            return null;
        }

        /// <summary>
        /// Returns the translation of the key unchanged, so titles go through the same lookup as
        /// messages.
        /// </summary>
        private string FormatTitle(string title)
        {
            return _translator.GetTranslation(title);
        }

        public ErrorMessage GetErrorMessage(ErrorType status)
        {
            // Created before the switch, so a value without a case still returns an object, with
            // both fields left null.
            var result = new ErrorMessage();

            switch (status)
            {
                // Each case pairs a title key with the solution key of the same error.
                case ErrorType.WiringError:
                    result.Title = FormatTitle(ERROR_WIRING);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_WIRING);
                    break;
                case ErrorType.ValveError:
                    result.Title = FormatTitle(ERROR_VALVE);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_VALVE);
                    break;
                case ErrorType.RotorError:
                    result.Title = FormatTitle(ERROR_ROTOR);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_ROTOR);
                    break;
                case ErrorType.ServerError:
                    result.Title = FormatTitle(ERROR_SERVER);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_SERVER);
                    break;
                case ErrorType.NoServerError:
                    result.Title = FormatTitle(ERROR_NO_SERVER);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_NO_SERVER);
                    break;
                case ErrorType.CalibrationError:
                    result.Title = FormatTitle(ERROR_CALIBRATION);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_CALIBRATION);
                    break;
                case ErrorType.FlowError:
                    result.Title = FormatTitle(ERROR_FLOW);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_FLOW);
                    break;
                case ErrorType.NoSprinkler:
                    result.Title = FormatTitle(ERROR_NO_SPRINKLER);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_NO_SPRINKLER);
                    break;
                case ErrorType.NoController:
                    result.Title = FormatTitle(ERROR_NO_CONTROLLER);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_NO_CONTROLLER);
                    break;
                case ErrorType.MemoryError:
                    result.Title = FormatTitle(ERROR_MEMORY);
                    result.Message = _translator.GetTranslation(ERROR_SOLUTION_MEMORY);
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Plain holder for one translated title and its message.
    /// </summary>
    public class ErrorMessage
    {
        public string Message { get; set; }
        public string Title { get; set; }
    }
}
