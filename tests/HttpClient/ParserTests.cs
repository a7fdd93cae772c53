/*
 * Checks Parser and the request and response types built on it. Parser.Parse reads a controller
 * reply, one div of key:value pairs each ended by a bar, into a dictionary. Each response type
 * fills itself from that dictionary through IGetResponse.Parse, and each request writes its body
 * in the same key:value| form. The tests cover splitting, bad replies, numbers and dates under a
 * foreign culture, and how statuses, zones, run times and schedule types are encoded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using Xunit;

namespace Quadarix.Tests.HttpClient
{
    public class ParserTests
    {
        /// <summary>
        /// Runs a reply through Parser.Parse and then through the response type's own Parse.
        /// </summary>
        static T Read<T>(string reply) where T : IGetResponse, new()
        {
            var response = new T();
            response.Parse(Parser.Parse(reply));
            return response;
        }

        [Fact]
        public void ParseSplitsDivReplyOnFirstColon()
        {
            // A value keeps any later colons, as Start holds 06:30; spaces around keys are trimmed
            // and the empty segment before the closing div is skipped, which gives 2 entries.
            var dict = Parser.Parse("<html><div>Server:1| Start:06:30 ||</div></html>");
            Assert.Equal(2, dict.Count);
            Assert.Equal("1", dict["Server"]);
            Assert.Equal("06:30", dict["Start"]);
            // A div with attributes is read the same way.
            Assert.Equal("1", Parser.Parse("<div class=\"reply\">Server:1|</div>")["Server"]);
        }

        [Fact]
        public void DeviceFormatsHoldUnderADanishPhone()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Danish culture writes decimals with a comma; the reply 0.25 must still parse as a
            // quarter, and the body must still use slashes and colons.
            CultureInfo.CurrentCulture = new CultureInfo("da-DK");
            try
            {
                Assert.Equal(0.25f, Read<ZoneRunTimeResponse>("<div>Inches:0.25|</div>").Inches);
                // The dashboard body carries the phone's current date and time, so only its shape
                // is matched.
                Assert.Matches(@"^Server:0\|Date:\d\d/\d\d/\d{4}\|Time:\d\d:\d\d\|$", new DashboardRequest().PostBody());
            }
            finally
            {
                // CurrentCulture belongs to the running thread, so the finally block puts it back
                // even if an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("no div here")]
        [InlineData("<div>a:1|</div><div>b:2|</div>")]
        [InlineData("<div>novalue|</div>")]
        [InlineData("<div>a:1|a:2|</div>")]
        public void ParseReportsBadReplies(string reply)
        {
            // Each of these is rejected: no input, no div, more than one div, a segment without a
            // colon, and a repeated key.
            Assert.Throws<ParserException>(() => Parser.Parse(reply));
        }

        [Fact]
        public void PostDictionaryLeavesOutNullValuesAndNeedsPairs()
        {
            // Names and values alternate; the Angle pair is dropped because its value is null, and
            // a lone name without a value throws.
            Assert.Equal("Zone:1|Action:4|", Parser.GetPostDictionary("Zone", "1", "Angle", null, "Action", "4"));
            Assert.Throws<ArgumentException>(() => Parser.GetPostDictionary("Zone"));
        }

        [Fact]
        public void ResponsesParseStatusesRunTimesAndZones()
        {
            // The status word matches regardless of case, so programmingmode gives
            // ProgrammingMode.
            var position = Read<ZonePositionResponse>("<div>Status:programmingmode|Angle:120|Delay:3|</div>");
            Assert.Equal(ZonePositionStatus.ProgrammingMode, position.Status);
            Assert.Equal(3, position.Delay);

            var server = Read<ServerResponse>("<div>Server:2|Address:12|Flow:1|Zones:12010000|</div>");
            // Each zone digit maps to a kind, 1 to Sprinkler, 2 to Valve and 0 to None; the range
            // keeps the first four.
            Assert.Equal(new[] { Zone.Sprinkler, Zone.Valve, Zone.None, Zone.Sprinkler }, server.ZonesEnabled[..4]);
            // A key the reply lacks leaves its property null.
            Assert.Null(server.CurrentSchedule);

            var dashboard = Read<DashboardResponse>("<div>Server:0|Day:2026-12-01|Gallons:40|Run:01:30|Servers:3|</div>");
            // Run 01:30 is 1 × 60 + 30 = 90 minutes.
            Assert.Equal(90, dashboard.RunTimeMinutes);
            // Dashboard keys are required: a reply with only Server throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => Read<DashboardResponse>("<div>Server:0|</div>"));

            var health = Read<SprinklerHealthResponse>("<div>Zone:1|Error:Rotor|ErrorCount:2|Rev:E1|</div>");
            Assert.Equal(SprinklerHealthError.Rotor, health.Error);
            Assert.Equal("E1", health.Rev);
        }

        [Fact]
        public void ScheduleResponseBuildsEachWateringType()
        {
            // Type can be a name or a number, and Day holds one flag per weekday; Start without a
            // colon is accepted, and Run 00:45 becomes 45 minutes.
            var days = Read<WateringScheduleResponse>("<div>Enable:1|Type:IndividualDays|Day:1010000|Start:0630|Run:00:45|</div>");
            var item = Assert.IsType<IndividualDaysWateringItem>(days.ScheduleItem);
            Assert.True(days.Enabled);
            Assert.Equal(new[] { true, false, true, false, false, false, false }, item.DaysToWater);
            Assert.Equal(6, item.StartTime.Hour);
            Assert.Equal(45, item.DurationMinutes);

            var odd = Read<WateringScheduleResponse>("<div>Enable:0|Type:1|Day:1|Start:21:00|Run:00:10|</div>");
            // Type 1 gives even/odd watering, and Day 1 selects odd days.
            Assert.True(Assert.IsType<EvenOddWateringItem>(odd.ScheduleItem).WaterOddDays);

            var every = Read<WateringScheduleResponse>("<div>Type:EveryXDays|Day:3|Start:05:00|Run:00:10|</div>");
            // For EveryXDays, Day holds the interval.
            Assert.Equal(3, Assert.IsType<EveryXDaysWateringItem>(every.ScheduleItem).WaterEveryXDays);

            // Start 25:00 is not a valid time and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => Read<WateringScheduleResponse>("<div>Type:1|Day:1|Start:25:00|Run:00:10|</div>"));
        }

        [Fact]
        public void RequestsWriteTheirBodies()
        {
            // Fields are written in a fixed order and enums as numbers: Action Add as 1, and zone
            // kinds turned back into digits.
            Assert.Equal("Server:1|Address:5|Zones:12000000|Flow:2|Action:1|",
                new ServerRequest { Server = 1, Address = "5", Zones = new[] { Zone.Sprinkler, Zone.Valve, Zone.None, Zone.None, Zone.None, Zone.None, Zone.None, Zone.None }, FlowMeter = 2, Action = ServerAction.Add }.PostBody());
            // RunMins 90 is written as 01:30; OpenValve becomes 2 and TwoSensor 1.
            Assert.Equal("Zone:3|ManualRun:2|Run:01:30|Sensors:1|",
                new ZoneRunTimeRequest { Zone = 3, ManualRun = ManualRun.OpenValve, RunMins = 90, SensorOption = SensorOption.TwoSensor }.PostBody());
            var start = new DateTime(2026, 1, 1, 6, 5, 0);
            // Individual days is type 0 with one digit per day; the duration of 20 is not written,
            // and Enable appears only when it is true, as the next body shows.
            Assert.Equal("Server:0|Enable:1|Type:0|Day:0100001|Start:06:05|",
                new WateringScheduleRequest { Enabled = true, ScheduleItem = new IndividualDaysWateringItem(new[] { false, true, false, false, false, false, true }, start, 20, 0) }.PostBody());
            // Every X days is type 2 and writes its interval as Day.
            Assert.Equal("Server:0|Type:2|Day:4|Start:06:05|",
                new WateringScheduleRequest { ScheduleItem = new EveryXDaysWateringItem(4, start, 20, 0) }.PostBody());
        }
    }
}
