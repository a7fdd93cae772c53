using System;
using System.Linq;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using Xunit;

namespace Quadarix.Tests.HttpClient
{
    public class ScheduleJobsTests : ControllerTest
    {
        public ScheduleJobsTests() : base("127.0.0.12") { }

        [Fact]
        public async Task LoadScheduleThenSetAnother()
        {
            ScheduleViewModel model = await Client.LoadSchedule(0, Zones, 1);

            var days = Assert.IsType<IndividualDaysWateringItem>(model.CurrentScheduleType);
            Assert.Equal(new[] { true, false, true, false, true, false, false }, days.DaysToWater);
            Assert.Equal(45, days.DurationMinutes);
            // The seeded schedule: individual days for 45 minutes, and revolutions 4, 5 and 0 per
            // sprinkler.
            Assert.Equal(new[] { 4, 5, 0 }, model.SprinklerInformation.Select(x => x.Revolutions));

            // 5.75 hours after midnight is 05:45, which is read back as the new start.
            model = await Client.SetCurrentSchedule(0, new EveryXDaysWateringItem(3, DateTime.Today.AddHours(5.75), 45, 0), true, Zones, 1);

            var everyX = Assert.IsType<EveryXDaysWateringItem>(model.CurrentScheduleType);
            Assert.Equal((3, "05:45"), (everyX.WaterEveryXDays, everyX.StartTime.ToString("HH:mm")));
            // The device is expected to have zone 1 selected afterwards.
            Assert.Equal(1, State.Zone);
        }

        [Fact]
        public async Task ScheduleNumberSelectsItsOwnSchedule()
        {
            // Selects schedule 2, which is expected to be disabled, and records it on server 0 of
            // the device.
            ScheduleViewModel model = await Client.SetScheduleNumber(0, Zones, 1, 2);

            Assert.Equal((2, false), (model.CurrentSchedule, model.IsEnabled));
            Assert.Equal(2, State.Servers[0].Schedule);
        }

        [Fact]
        public async Task RevolutionsAndDurationChangeTheOverallRunTime()
        {
            SetRevolutionsResult revolutions = await Client.SetRevolutions(0, 0, 7, 1);
            // Setting 7 revolutions on zone 0 is expected to give an overall run time of 45
            // minutes.
            Assert.Equal((7, 45.0), (revolutions.SprinklerInformation.Revolutions, revolutions.OverallRunTime.TotalMinutes));
            Assert.Equal(1, State.Zone);

            SetRevolutionsResult duration = await Client.SetDuration(0, 0, 40, 1);
            // A 40-minute duration raises the overall time to 70, and the revolutions set before
            // are kept.
            Assert.Equal((40.0, 70.0), (duration.SprinklerInformation.RunTime.TotalMinutes, duration.OverallRunTime.TotalMinutes));
            Assert.Equal(7, State.Servers[0].ZoneData[0].Revolutions);
        }

        [Fact]
        public async Task ManualLoadsTheZoneAndRunsIt()
        {
            ManualViewModel model = await Client.LoadManual(0, 1);
            // The seeded manual data: 20 minutes, schedule 0, off.
            Assert.Equal((20.0, 0, false), (model.RunTime.TotalMinutes, model.ScheduleNumber, model.IsOn));

            // OpenValve puts zone 1 in Flush, both in the reply and on the device.
            ZonePositionResponse response = await Client.SubmitManualChange(model, ManualRun.OpenValve);

            Assert.Equal(ZonePositionStatus.Flush, response.Status);
            Assert.Equal((1, ZonePositionStatus.Flush), (State.Zone, State.Status));
        }
    }
}
