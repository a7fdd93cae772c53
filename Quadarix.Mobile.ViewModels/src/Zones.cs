/*
 * Edits the points of one zone, each an angle paired with a distance in inches. Increment and
 * Decrement step CurrentZonePoint's distance within 0 to MaxDistance. OnSaveSuccess updates or
 * inserts a saved point, keeps Points in circular angle order and renumbers Ids from 1.
 * GetCurrentPositionIfAny and GetClosestPoint locate CurrentZonePoint's angle within Points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.ViewModels
{
    public class ZoneViewModel
    {
        public ZoneViewModel()
        {
            Points = new List<ZonePoint>();
            CurrentZonePoint = new ZonePoint();
            CurrentZoneListPosition = 0;
        }

        public const int MAX_ANGLE = 437;
        public List<int> ZoneIds { get; set; }
        public int Zone { get; set; }
        public int ServerId { get; set; }
        public List<ZonePoint> Points { get; set; }
        public ZonePoint CurrentZonePoint { get; set; }
        public bool IsCalibrated { get; set; }
        public int MaxDistance { get; set; }
        public int MaxAngle { get; set; }
        public int PositionCount { get; set; }

        private int CurrentZoneListPosition;

        /// <summary>
        /// Half of the 12-inch step used when moveFoot is true.
        /// </summary>
        private const int INCHES_CHANGE = 6;

        /// <summary>
        /// Steps by 12 inches when moveFoot is true and by INCHES_CHANGE otherwise, only if the
        /// result stays at or under MaxDistance. Otherwise nothing changes and no smaller step is
        /// tried. E.g. with MaxDistance 100 and Inches 90, a foot step would reach 102, so 90 is
        /// returned.
        /// </summary>
        public int Increment(bool moveFoot)
        {
            if(moveFoot && CurrentZonePoint.Inches + 12 <= MaxDistance)
            {
                CurrentZonePoint.Inches += 12;
            }
            else if(!moveFoot && CurrentZonePoint.Inches + INCHES_CHANGE <= MaxDistance)
            {
                CurrentZonePoint.Inches += INCHES_CHANGE;
            }
            return CurrentZonePoint.Inches;
        }

        /// <summary>
        /// Mirror of Increment with a floor of 0: from 6 inches a foot step is refused, while a
        /// half step reaches 0.
        /// </summary>
        public int Decrement(bool moveFoot)
        {
            if (moveFoot && CurrentZonePoint.Inches - 12 >= 0)
            {
                CurrentZonePoint.Inches -= 12;
            }
            else if(!moveFoot && CurrentZonePoint.Inches - INCHES_CHANGE >= 0)
            {
                CurrentZonePoint.Inches -= INCHES_CHANGE;
            }
            return CurrentZonePoint.Inches;
        }

        public bool IsAtPosition()
        {
            return GetCurrentPositionIfAny() >= 0;
        }

        /// <summary>
        /// If the angle is already present, only that point's Inches is updated and Ids stay put;
        /// Single assumes angles in Points are unique. Otherwise the point goes between the first
        /// neighbours it fits, or at the seam where angles wrap. E.g. for angles [300, 350, 10, 50]
        /// and new angle 5, the seam (350, 10) takes it, giving [300, 350, 5, 10, 50]. An angle
        /// that fits nowhere is appended.
        /// </summary>
        public void OnSaveSuccess(ZonePoint newPoint)
        {
            if (Points.Any(x => x.Angle == newPoint.Angle))
            {
                Points.Single(x => x.Angle == newPoint.Angle).Inches = newPoint.Inches;
                return;
            }
            else
            {
                bool wasInserted = false;
                for (int i = 0; i < Points.Count - 1; ++i)
                {
                    // In the middle of the list.
                    if ((Points.ElementAt(i).Angle < newPoint.Angle && Points.ElementAt(i + 1).Angle > newPoint.Angle) ||
                        // In the seam.
                       (Points.ElementAt(i).Angle > Points.ElementAt(i + 1).Angle && (newPoint.Angle > Points.ElementAt(i).Angle || newPoint.Angle < Points.ElementAt(i + 1).Angle)))
                    {
                        Points.Insert(i + 1, newPoint);
                        wasInserted = true;
                        break;
                    }
                }
                if (!wasInserted)
                {
                    Points.Add(newPoint);
                }
            }
            ResetPositionIds();
        }

        /// <summary>
        /// Numbers points 1, 2, 3 in list order, so Ids follow the angle order kept by
        /// OnSaveSuccess.
        /// </summary>
        public void ResetPositionIds()
        {
            int index = 1;
            foreach (var point in Points)
            {
                point.Id = index;
                ++index;
            }
        }

        public void Clear()
        {
            Points.Clear();
            // Resets the current point to angle 0 at 180 inches rather than leaving it null.
            CurrentZonePoint = ZonePoint.CreateDefault();
            ResetPositionIds();
        }

        public int GetCurrentPositionIfAny()
        {
            if (CurrentZonePoint == null || Points == null || Points.Count == 0)
            {
                return -1;
            }
            return Points.FindIndex(x => x.Angle == CurrentZonePoint.Angle);
        }

        /// <summary>
        /// Returns the index of the point with the largest angle not above the current one. It
        /// returns 0 when Points is empty or no angle is that low. E.g. for angles [10, 90, 200]
        /// and current 150, the differences are 140 and 60; the smaller picks 90, at index 1.
        /// </summary>
        public int GetClosestPoint()
        {
            if (CurrentZonePoint == null || Points == null || Points.Count == 0)
            {
                return 0;
            }
            var below = Points.Where(n => n.Angle <= CurrentZonePoint.Angle);
            if (below.Count() == 0)
            {
                return 0;
            }
            int closestBelow = CurrentZonePoint.Angle - below.Min(n => CurrentZonePoint.Angle - n.Angle);
            return Points.FindIndex(x => x.Angle == closestBelow);
        }

        public bool IsAtPosition(int angle)
        {
            return Points.Any(x => x.Angle == angle);
        }

        /// <summary>
        /// Points and ZoneIds become new lists, but they hold the same ZonePoint objects and the
        /// same CurrentZonePoint. Editing a point through the copy therefore changes the original.
        /// ZoneIds must be non-null or the List constructor throws.
        /// </summary>
        public ZoneViewModel Copy()
        {
            return new ZoneViewModel
            {
                Zone = this.Zone,
                ServerId = this.ServerId,
                ZoneIds = new List<int>(ZoneIds),
                Points = new List<ZonePoint>(Points),
                CurrentZonePoint = CurrentZonePoint,
                IsCalibrated = IsCalibrated,
                MaxAngle = MaxAngle,
                MaxDistance = MaxDistance,
                PositionCount = PositionCount
            };
        }
    }

    public class ZonePoint : ITwoColumnData, IThreeColumnData
    {
        public static ZonePoint CreateDefault()
        {
            return new ZonePoint
            {
                Inches = 180,
                Angle = 0
            };
        }

        public static ZonePoint Mock(int angle)
        {
            return new ZonePoint(angle, 0);
        }

        public ZonePoint(int angle, int inches)
        {
            Angle = angle;
            Inches = inches;
        }

        public ZonePoint() { }

        public int Id { get; set; }
        public int Angle { get; set; }
        public int Inches { get; set; }
        public float Psi { get; set; }
        public int Elevation { get; set; }

        /// <summary>
        /// Inches divided by 12 with at most one decimal, e.g. 30 gives "2.5" and 180 gives "15".
        /// </summary>
        public string Feet
        {
            get
            {
                return (Inches / 12.0f).ToString("0.#");
            }
        }

        public string Left
        {
            get
            {
                return Id.ToString();
            }
        }

        public string Right
        {
            get
            {
                return Feet;
            }
        }

        public string Middle
        {
            get
            {
                return Angle.ToString();
            }
        }

        public override string ToString()
        {
            return string.Format("[ZP: Id={0}, Angle={1}, Inches={2}]", Id, Angle, Inches);
        }

        /// <summary>
        /// Equality rests on Angle alone, so List lookups such as Contains or IndexOf match any
        /// point at the same angle whatever its Inches.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }
            var other = (ZonePoint)obj;
            return Angle == other.Angle;
        }
    }

    public class Point
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
}
