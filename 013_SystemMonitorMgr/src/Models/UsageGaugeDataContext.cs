/*
 * Holds the bindable state for one circular usage gauge: a fixed base ring and a usage arc whose
 * end point tracks a percentage. The constructor lays out both rings from a radius of 150 and
 * draws the first arc. After that, each UsageData published on the event passed in reaches
 * UpdateUsage, which ignores payloads of another Type and otherwise redraws the arc, sets the
 * temperature and shows the gauge. RenderArc turns a percentage into an angle, GetCartesianCoords
 * turns that angle into a point on the circle, and the results reach the view through
 * change-notifying properties.
 */
using Prism.Mvvm;
using SystemMonitorMgr.Converters;
using SystemMonitorMgr.Enums;
using System.Windows;
using static Infrastructure.Converters.ResourceDictionaryConverter;
using Prism.Events;

namespace SystemMonitorMgr.Models
{
    public class UsageGaugeDataContext : BindableBase
    {
        /// <summary>
        /// The base ring is 8 thick and the usage arc is 8 + 10 = 18, while a radius of 150 gives a
        /// 300-wide circle.
        /// </summary>
        private const int BASE_THICKNESS = 8;
        private const int USAGE_THICKNESS_INCR = 10;
        private const int DEFAULT_CONTROL_RADIUS = 150;

        private string _percentageString;
        private readonly bool _showLabel;
        private string _label;
        private int? _temp;
        private readonly double _radius;
        private int _usageThickness;
        private double _width;
        private double _height;
        private Thickness _margin;
        private Point _startPoint;
        private Point _endPoint;
        private Size _arcSize;
        private bool _isLargeArc;
        private double _baseWidth;
        private double _baseHeight;
        private int _baseThickness;
        private Thickness _baseMargin;
        private Point _baseStartPoint;
        private Point _baseEndPoint;
        private Size _baseArcSize;
        private bool _displayGauge;

        /// <summary>
        /// Set once, in the constructor. It is the only thing UpdateUsage checks to decide whether
        /// a shared UsageData payload belongs to this gauge.
        /// </summary>
        public SystemDataType Type { get; private set; }

        public string PercentageString
        {
            get => _percentageString;
            set => SetProperty(ref _percentageString, value);
        }

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        /// <summary>
        /// TempString is computed from _temp and has no setter, so its change must be raised here
        /// by hand.
        /// </summary>
        public int? Temp
        {
            get => _temp;
            set
            {
                SetProperty(ref _temp, value);
                RaisePropertyChanged(nameof(TempString));
            }
        }

        /// <summary>
        /// A null temperature gives an empty string; 45 gives "45" followed by the Celsius resource
        /// text. The constructor's default of 0 shows as 0 until the first update.
        /// </summary>
        public string TempString
        {
            get
            {
                if (_temp != null)
                {
                    return _temp.ToString() + GetString("Celsius");
                }
                return "";
            }
        }
        

        public int UsageThickness
        {
            get => _usageThickness;
            set => SetProperty(ref _usageThickness, value);
        }

        public double Width
        {
            get => _width;
            set => SetProperty(ref _width, value);
        }

        public double Height
        {
            get => _height;
            set => SetProperty(ref _height, value);
        }

        public Thickness Margin
        {
            get => _margin;
            set => SetProperty(ref _margin, value);
        }

        public Point StartPoint
        {
            get => _startPoint;
            set => SetProperty(ref _startPoint, value);
        }

        public Point EndPoint
        {
            get => _endPoint;
            set => SetProperty(ref _endPoint, value);
        }

        public Size ArcSize
        {
            get => _arcSize;
            set => SetProperty(ref _arcSize, value);
        }

        public bool IsLargeArc
        {
            get => _isLargeArc;
            set => SetProperty(ref _isLargeArc, value);
        }

        public int BaseThickness
        {
            get => _baseThickness;
            set => SetProperty(ref _baseThickness, value);
        }

        public double BaseWidth
        {
            get => _baseWidth;
            set => SetProperty(ref _baseWidth, value);
        }

        public double BaseHeight
        {
            get => _baseHeight;
            set => SetProperty(ref _baseHeight, value);
        }

        public Thickness BaseMargin
        {
            get => _baseMargin;
            set => SetProperty(ref _baseMargin, value);
        }

        public Point BaseStartPoint
        {
            get => _baseStartPoint;
            set => SetProperty(ref _baseStartPoint, value);
        }

        public Point BaseEndPoint
        {
            get => _baseEndPoint;
            set => SetProperty(ref _baseEndPoint, value);
        }

        public Size BaseArcSize
        {
            get => _baseArcSize;
            set => SetProperty(ref _baseArcSize, value);
        }

        public bool DisplayGauge
        {
            get => _displayGauge;
            set => SetProperty(ref _displayGauge, value);
        }

        /// <summary>
        /// Fields are written directly, so no change notifications fire during construction. With a
        /// null event the gauge never updates itself, and only direct RenderArc calls move the arc.
        /// </summary>
        public UsageGaugeDataContext(SystemDataType type, PubSubEvent<UsageData> usageChangeEvent, double percentage = 0, int temp = 0)
        {
            Type = type;

            if (usageChangeEvent != null)
            {
                usageChangeEvent.Subscribe(UpdateUsage);
            }

            _label = UsageGaugeLabelConverter.LabelFromType(Type);
            _temp = temp;

            /* Init control parameters. */
            _radius = DEFAULT_CONTROL_RADIUS;
            // 8 + 10 = 18. Its value is later read through UsageThickness to size the control and
            // its margin.
            _usageThickness = BASE_THICKNESS + USAGE_THICKNESS_INCR;
            _baseThickness = BASE_THICKNESS;

            // Start (150, 0) and end (149.99, 0) nearly coincide, which draws the base ring as an
            // almost complete circle; identical points would give no visible arc.
            _baseStartPoint = new Point(_radius, 0);
            _baseEndPoint = new Point(_radius, 0);
            _baseEndPoint.X -= 0.01;

            _baseArcSize = new Size(_radius, _radius);

            // 150 * 2 + 18 = 318 for both the base and the usage layers, each offset 18 from the
            // left and top.
            _baseWidth = _radius * 2 + UsageThickness;
            _baseHeight = _radius * 2 + UsageThickness;

            _baseMargin = new Thickness(UsageThickness, UsageThickness, 0, 0);
            _width = _radius * 2 + UsageThickness;
            _height = _radius * 2 + UsageThickness;
            _margin = new Thickness(UsageThickness, UsageThickness, 0, 0);

            _displayGauge = true;

            RenderArc(percentage);
        }

        /// <summary>
        /// Every gauge subscribed to the same event receives every payload, so the Type check
        /// keeps, for example, a Cpu reading from moving a Memory gauge.
        /// </summary>
        private void UpdateUsage(UsageData data)
        {
            if (data.Type == Type)
            {
                RenderArc(data.Usage);
                Temp = data.Temp;
                DisplayGauge = true;
            }
        }

        /// <summary>
        /// For example, 25 gives angle 90, and GetCartesianCoords(90, 150) returns (150, 0), which
        /// is moved to (300, 150), so the arc runs from the top of the circle to its right side.
        /// The percentage is not clamped, so 150 gives 540 degrees.
        /// </summary>
        public void RenderArc(double percentage)
        {
            PercentageString = percentage.ToString() + GetString("PercentSymbol");

            /* Calculate arc angle. */
            double angle = percentage * 360 / 100;

            Point startPoint = new Point(_radius, 0);

            Point endPoint = GetCartesianCoords(angle, _radius);
            /* Translate endPoint relative to Point(radius, radius); */
            endPoint.X += _radius;
            endPoint.Y += _radius;
            /* Slightly offset the end point in order to be able to render a 100% arc. */
            if (startPoint.X == System.Math.Round(endPoint.X) && startPoint.Y == System.Math.Round(endPoint.Y))
            {
                endPoint.X -= 0.01;
            }

            // 75% gives 270 degrees, which is large. 100% is large and renders almost a full ring,
            // while 0% is small and renders almost nothing.
            bool isLargeArc = angle > 180;

            Size arcSize = new Size(_radius, _radius);

            StartPoint = startPoint;
            EndPoint = endPoint;
            ArcSize = arcSize;
            IsLargeArc = isLargeArc; 
        }

        /// <summary>
        /// 0.017453292519943295 is pi / 180, turning degrees into radians. Subtracting 90 puts 0
        /// degrees at the top; with y growing downward, 90 degrees gives (radius, 0), to the right
        /// of the centre.
        /// </summary>
        private Point GetCartesianCoords(double angle, double radius)
        {
            double angleInRadians = 0.017453292519943295 * (angle - 90);
            double x = radius * System.Math.Cos(angleInRadians);
            double y = radius * System.Math.Sin(angleInRadians);
            return new Point(x, y);
        }
    }
}
