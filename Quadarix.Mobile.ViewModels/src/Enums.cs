/*
 * Enumerations shared by the view models for zone status, watering-day modes, zone hardware type
 * and sprinkler fault kinds.
 */
using System;

namespace Quadarix.Mobile.ViewModels
{
    public enum ZonePositionStatus
    {
        Off,
        Ready,
        Wait,
        ServerError,
        FlowError,
        Calibrating,
        Watering,
        SprinklerError,
        CalibrationError,
        NoServer,
        NoSprinkler,
        Flush,
        /// <summary>
        /// The explicit 100 starts a second range, so ProgrammingMode is 101 and Test is 102;
        /// adding members above this line shifts only Off through Flush.
        /// </summary>
        NoController = 100,
        ProgrammingMode,
        Test
    }

    public enum WaterDays
    {
        IndividualDays,
        EvenOddDays,
        EveryXDays
    }

    public enum Zone
    {
        None,
        Sprinkler,
        Valve
    }

    public enum SprinklerHealthError
    {
        None,
        Valve,
        Rotor,
        Wiring,
        Memory
    }
}
