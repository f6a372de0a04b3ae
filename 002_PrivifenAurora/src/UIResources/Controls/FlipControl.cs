/*
 * Shows or hides content by animating a 3D camera. To hide, the camera moves back and turns to 90
 * degrees; to show, it turns to 0 and moves closer. Show and Hide set RotationAxis and the
 * Is2DHidden and Is3DHidden flags, then start two staggered animations on CameraAngle and
 * CameraPosition. Completion handlers set the end values as base values and settle the flags.
 * After a 100 ms timer they update IsHidden and raise ShowCompleted or HideCompleted. The
 * converters turn RotationAxis into an axis vector and the boolean flags into Visibility or
 * opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Automation.Peers;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// Marks Content as the XAML content property, so child markup inside the element is assigned
    /// to Content and, through OnContentChanged, turned into Material.
    /// </summary>
    [ContentProperty("Content")]
    public class FlipControl : Control
    {
        #region Brushes

        /// <summary>
        /// Holds the DiffuseMaterial that ContentChanged builds from Content; the setter is
        /// private, so nothing outside this class writes it.
        /// </summary>
        public static readonly DependencyProperty MaterialProperty =
                DependencyProperty.Register("Material",
                                            typeof(Material),
                                            typeof(FlipControl),
                                            new PropertyMetadata());

        #endregion Brushes

        #region Content

        /// <summary>
        ///     Holds the value of the Content Property
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content",
                                        typeof(object),
                                        typeof(FlipControl),
                                        new PropertyMetadata(OnContentChanged));

        #endregion Content

        #region Visibility

        /// <summary>
        /// True by default, so a new control starts in the hidden pose. FlipControl_Loaded reads it
        /// to choose the starting pose. The raise-completed methods update it only when an
        /// animation finishes, not when Show or Hide begins.
        /// </summary>
        public static readonly DependencyProperty IsHiddenProperty =
                DependencyProperty.Register("IsHidden",
                                            typeof(bool),
                                            typeof(FlipControl),
                                            new PropertyMetadata(true));

        /// <summary>
        /// Both flags start true. While Show or Hide animates, Is3DHidden is false and Is2DHidden
        /// is true. At rest, at most one of them is false: 2D after a show, neither after a hide.
        /// </summary>
        public static readonly DependencyProperty Is3DHiddenProperty =
                DependencyProperty.Register("Is3DHidden",
                                            typeof(bool),
                                            typeof(FlipControl),
                                            new PropertyMetadata(true));

        public static readonly DependencyProperty Is2DHiddenProperty =
                DependencyProperty.Register("Is2DHidden",
                                            typeof(bool),
                                            typeof(FlipControl),
                                            new PropertyMetadata(true));

        /// <summary>
        /// When true, Hide sets IsOutlineHidden to false so the outline flag stays off after
        /// hiding; Show always sets IsOutlineHidden back to true.
        /// </summary>
        public static readonly DependencyProperty ShowOutlineOnHideProperty =
                DependencyProperty.Register("ShowOutlineOnHide",
                                            typeof(bool),
                                            typeof(FlipControl),
                                            new PropertyMetadata(false));

        public static readonly DependencyProperty IsOutlineHiddenProperty =
                DependencyProperty.Register("IsOutlineHidden",
                                            typeof(bool),
                                            typeof(FlipControl),
                                            new PropertyMetadata(true));

        #endregion Visibility

        #region CameraAngle

        /// <summary>
        /// Angle in degrees: 90 is the hidden pose and 0 the shown pose, matching the end values of
        /// the hide and show animations.
        /// </summary>
        public static readonly DependencyProperty CameraAngleProperty =
                DependencyProperty.Register("CameraAngle",
                                            typeof(double),
                                            typeof(FlipControl),
                                            new PropertyMetadata(90.0));
        #endregion CameraAngleProperty

        #region CameraPosition

        /// <summary>
        /// Defaults to the far point (0,0,cameraFar), the hidden pose; the shown pose is
        /// (0,0,cameraClose).
        /// </summary>
        public static readonly DependencyProperty CameraPositionProperty =
                DependencyProperty.Register("CameraPosition",
                                            typeof(Point3D),
                                            typeof(FlipControl),
                                            new PropertyMetadata(new Point3D(0, 0, cameraFar)));

        #endregion CameraPosition

        #region RotationAxis
        /// <summary>
        /// Written only by Show and Hide. RotationToVector3D turns it into an axis vector, (0,1,0)
        /// for the default ForwardY.
        /// </summary>
        public static readonly DependencyProperty RotationAxisProperty =
                DependencyProperty.Register("RotationAxis",
                                            typeof(FlipRotation),
                                            typeof(FlipControl),
                                            new PropertyMetadata(FlipRotation.ForwardY));
        #endregion RotationAxis

        #region Constructors

        static FlipControl()
        {
            // Points the default style key at FlipControl, so the control takes its template from
            // the theme style registered for this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlipControl), new FrameworkPropertyMetadata(typeof(FlipControl)));
        }

        #endregion Constructors

        #region Animations

        /// <summary>
        /// Times in milliseconds. Each animation lasts series1 (175 ms) and starts at 0, 175, 350
        /// or 525 ms, so a hide runs from 0 to 350 ms and a show from 350 to 700 ms. When a synced
        /// Show starts both at once, the partner has finished hiding just as this control begins to
        /// turn in.
        /// </summary>
        private const double series1 = 175;
        private const double series2 = 350;
        private const double series3 = 525;
        /// <summary>
        /// Camera Z distances: cameraClose (2.4) is the shown position and cameraFar (3.5) the
        /// hidden one.
        /// </summary>
        private const double cameraClose = 2.4;
        private const double cameraFar = 3.5;

        /// <summary>
        /// FillBehavior.Stop returns each animated property to its base value when the animation
        /// ends. For that reason every Completed handler below sets the base value to the
        /// animation's end value; without that, the camera would snap back to its starting pose.
        /// </summary>
        private DoubleAnimation rotateCameraToShow = new DoubleAnimation(0, TimeSpan.FromMilliseconds(series1), FillBehavior.Stop)
        {
            BeginTime = TimeSpan.FromMilliseconds(series2)
        };

        /// <summary>
        /// Begins at 525 ms, exactly when rotateCameraToShow ends (350 + 175), so the camera turns
        /// first and then moves in.
        /// </summary>
        private Point3DAnimation moveCameraTowards = new Point3DAnimation(new Point3D(0, 0, cameraClose), TimeSpan.FromMilliseconds(series1), FillBehavior.Stop)
        {
            BeginTime = TimeSpan.FromMilliseconds(series3)
        };

        /// <summary>
        /// Begins at 175 ms, after moveCameraAway has pulled the camera back, so hiding moves out
        /// first and turns second, the reverse of showing.
        /// </summary>
        private DoubleAnimation rotateCameraToHide = new DoubleAnimation(90, TimeSpan.FromMilliseconds(series1), FillBehavior.Stop)
        {
            BeginTime = TimeSpan.FromMilliseconds(series1)
        };

        private Point3DAnimation moveCameraAway = new Point3DAnimation(new Point3D(0, 0, cameraFar), TimeSpan.FromMilliseconds(series1), FillBehavior.Stop)
        {
            BeginTime = TimeSpan.FromMilliseconds(0)
        };

        /// <summary>
        /// The four animations are per-instance fields, so the Completed subscriptions here tie
        /// each completion to this control; Loaded then sets the starting pose.
        /// </summary>
        public FlipControl()
        {
            rotateCameraToShow.Completed += new EventHandler(rotateCameraToShow_Completed);
            moveCameraTowards.Completed += new EventHandler(moveCameraTowards_Completed);
            moveCameraAway.Completed += new EventHandler(moveCameraAway_Completed);
            rotateCameraToHide.Completed += new EventHandler(rotateCameraToHide_Completed);
            this.Loaded += new RoutedEventHandler(FlipControl_Loaded);
        }

        /// <summary>
        /// Sets the camera and flags to the rest pose for the current IsHidden without animating.
        /// Each flag is first set to the opposite of its final value. That makes the last
        /// assignment a real change, so property-changed notifications fire even when the value
        /// already matched.
        /// </summary>
        private void FlipControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsHidden)
            {
                CameraAngle = 90;
                CameraPosition = new Point3D(0, 0, cameraFar);
                Is3DHidden = false;
                Is2DHidden = false;

                Is3DHidden = true;
                Is2DHidden = true;
            }
            else
            {
                CameraAngle = 0;
                CameraPosition = new Point3D(0, 0, cameraClose);
                Is3DHidden = false;
                Is2DHidden = true;

                Is3DHidden = true;
                Is2DHidden = false;
            }
        }

        /// <summary>
        /// Raised on the dispatcher thread about 100 ms after the last animation of Hide or Show
        /// ends, once IsHidden has been updated.
        /// </summary>
        public event EventHandler HideCompleted;
        public event EventHandler ShowCompleted;

        private void rotateCameraToShow_Completed(object sender, EventArgs e)
        {
            CameraAngle = 0;
        }

        /// <summary>
        /// Last step of a show: sets the close camera position as the base value, turns Is2DHidden
        /// off and Is3DHidden on, and schedules ShowCompleted. If the timer cannot be set up, the
        /// event is raised at once instead.
        /// </summary>
        private void moveCameraTowards_Completed(object sender, EventArgs e)
        {
            CameraPosition = new Point3D(0, 0, cameraClose);
            Is2DHidden = false;
            Is3DHidden = true;
            try
            {
                DelayEvent(RaiseShowCompletedEvent, 100);
            }
            catch (Exception) { RaiseShowCompletedEvent(); }
        }

        /// <summary>
        /// Calls method once, interval ms later. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread, so the call goes through Dispatcher.Invoke unless it is already on
        /// the control's thread. Stopping the timer first keeps its repeating Elapsed from calling
        /// method again.
        /// </summary>
        private void DelayEvent(CompletedEvent method, double interval)
        {
            System.Timers.Timer timer = new System.Timers.Timer(interval);
            timer.Elapsed += (s, args) =>
            {
                try
                {
                    timer.Stop();
                    if (this.Dispatcher.CheckAccess())
                    {
                        method();
                    }
                    else
                    {
                        this.Dispatcher.Invoke(() => method(), System.Windows.Threading.DispatcherPriority.Normal);
                    }
                }
                catch (Exception) { timer.Stop(); throw; }
            };
            timer.Start();
        }

        /// <summary>
        /// Sets only the far position as the base value; the hide continues with
        /// rotateCameraToHide, which was started together with this animation but waits 175 ms.
        /// </summary>
        private void moveCameraAway_Completed(object sender, EventArgs e)
        {
            CameraPosition = new Point3D(0, 0, cameraFar);
        }

        /// <summary>
        /// Last step of a hide: sets 90 degrees as the base angle, marks both flags hidden and
        /// schedules HideCompleted the same way the show path does.
        /// </summary>
        private void rotateCameraToHide_Completed(object sender, EventArgs e)
        {
            CameraAngle = 90;
            Is2DHidden = true;
            Is3DHidden = true;
            try
            {
                DelayEvent(RaiseHideCompletedEvent, 100);
            }
            catch (Exception) { RaiseHideCompletedEvent(); }
        }

        /// <summary>
        /// Apart from its public setter, IsHidden changes only here and in RaiseShowCompletedEvent,
        /// so it reports the finished state, not the requested one.
        /// </summary>
        private void RaiseHideCompletedEvent()
        {
            IsHidden = true;
            if (HideCompleted != null)
                HideCompleted(this, EventArgs.Empty);
        }

        private void RaiseShowCompletedEvent()
        {
            IsHidden = false;
            if (ShowCompleted != null)
                ShowCompleted(this, EventArgs.Empty);
        }

        #endregion Animations

        #region Methods
        /// <summary>
        /// Sets the flags used while animating and starts both show animations. BeginAnimation
        /// replaces any animation already running on the same property, so this also takes over
        /// from an unfinished Hide.
        /// </summary>
        public void Show(FlipRotation rotation)
        {
            RotationAxis = rotation;
            IsOutlineHidden = true;
            Is2DHidden = true;
            Is3DHidden = false;
            this.BeginAnimation(CameraAngleProperty, rotateCameraToShow);
            this.BeginAnimation(CameraPositionProperty, moveCameraTowards);
        }

        /// <summary>
        /// Flips this control in and synchedWith out together. This control is raised above the
        /// partner (ZIndex 1000 against 500), and the partner hides with the inverted rotation. For
        /// example, Show(other, ForwardY) hides other with ReverseY and shows this control with
        /// ForwardY. A null partner does nothing, not even showing this control.
        /// </summary>
        public void Show(FlipControl synchedWith, FlipRotation rotation)
        {
            if (synchedWith == null)
            {
                return;
            }
            Panel.SetZIndex(this, 1000);
            Panel.SetZIndex(synchedWith, 500);
            FlipRotation showRotation = InvertRotation(rotation);
            synchedWith.Hide(showRotation);
            Show(rotation);
        }
        
        /// <summary>
        /// The final flags are 2D hidden and 3D shown; the opposite values set just before make
        /// both final assignments real changes, as in FlipControl_Loaded.
        /// </summary>
        public void Hide(FlipRotation rotation)
        {
            RotationAxis = rotation;
            IsOutlineHidden = !ShowOutlineOnHide;
            Is2DHidden = false;
            Is3DHidden = true;
            Is2DHidden = true;
            Is3DHidden = false;
            this.BeginAnimation(CameraAngleProperty, rotateCameraToHide);
            this.BeginAnimation(CameraPositionProperty, moveCameraAway);
        }
        
        /// <summary>
        /// Mirror of the synced Show: the partner goes on top (1000 against 500) and shows with the
        /// inverted rotation while this control hides; a null partner does nothing.
        /// </summary>
        public void Hide(FlipControl synchedWith, FlipRotation rotation)
        {
            if (synchedWith == null)
            {
                return;
            }
            Panel.SetZIndex(this, 500);
            Panel.SetZIndex(synchedWith, 1000);
            FlipRotation showRotation = InvertRotation(rotation);
            synchedWith.Show(showRotation);
            Hide(rotation);
        }
        
        /// <summary>
        /// Swaps Forward and Reverse on the same axis (ForwardX to ReverseX and back, likewise for
        /// Y); any other value passes through unchanged.
        /// </summary>
        private FlipRotation InvertRotation(FlipRotation rotation)
        {
            FlipRotation InvertedRotation;
            switch (rotation)
            {
                case FlipRotation.ForwardX:
                    {
                        InvertedRotation = FlipRotation.ReverseX;
                        break;
                    }
                case FlipRotation.ForwardY:
                    {
                        InvertedRotation = FlipRotation.ReverseY;
                        break;
                    }
                case FlipRotation.ReverseX:
                    {
                        InvertedRotation = FlipRotation.ForwardX;
                        break;
                    }
                case FlipRotation.ReverseY:
                    {
                        InvertedRotation = FlipRotation.ForwardY;
                        break;
                    }
                default: { InvertedRotation = rotation; break; }
            }
            return InvertedRotation;
        }

        #endregion Methods

        #region Properties

        public Material Material
        {
            get { return (Material)GetValue(MaterialProperty); }
            private set { SetValue(MaterialProperty, value); }
        }

        public bool IsHidden
        {
            get { return (bool)GetValue(IsHiddenProperty); }
            set { SetValue(IsHiddenProperty, value); }
        }

        public bool Is3DHidden
        {
            get { return (bool)GetValue(Is3DHiddenProperty); }
            private set { SetValue(Is3DHiddenProperty, value); }
        }

        public bool Is2DHidden
        {
            get { return (bool)GetValue(Is2DHiddenProperty); }
            private set { SetValue(Is2DHiddenProperty, value); }
        }

        public bool ShowOutlineOnHide
        {
            get { return (bool)GetValue(ShowOutlineOnHideProperty); }
            set { SetValue(ShowOutlineOnHideProperty, value); }
        }

        public bool IsOutlineHidden
        {
            get { return (bool)GetValue(IsOutlineHiddenProperty); }
            set { SetValue(IsOutlineHiddenProperty, value); }
        }

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public double CameraAngle
        {
            get { return (double)GetValue(CameraAngleProperty); }
            set { SetValue(CameraAngleProperty, value); }
        }

        public Point3D CameraPosition
        {
            get { return (Point3D)GetValue(CameraPositionProperty); }
            set { SetValue(CameraPositionProperty, value); }
        }

        public FlipRotation RotationAxis
        {
            get { return (FlipRotation)GetValue(RotationAxisProperty); }
            private set { SetValue(RotationAxisProperty, value); }
        }

        #endregion Properties

        #region Callbacks

        /// <summary>
        /// Static callback for ContentProperty: it ignores objects that are not a FlipControl and
        /// forwards the new value to the instance.
        /// </summary>
        public static void OnContentChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            var c = d as FlipControl;
            if (c == null) { return; }
            c.ContentChanged(e.NewValue);
        }

        /// <summary>
        /// A Visual is painted through a VisualBrush with Uniform stretch, so it keeps its aspect
        /// ratio on the surface. Null, strings and any other non-Visual data give plain white.
        /// </summary>
        private void ContentChanged(object newContent)
        {
            //set to a brush of the visual
            if (newContent is Visual) // If it's a visual use it as a visual brush.
            {
                Material = new DiffuseMaterial(new VisualBrush(newContent as Visual) { Stretch = Stretch.Uniform });
            }
            else // If it's not a visual default to a solid white brush.
            {
                Material = new DiffuseMaterial(Brushes.White);
            }
        }

        #endregion Callbacks
    }

    /// <summary>
    /// Maps a FlipRotation to a unit axis vector: X values to (1,0,0) or (-1,0,0), Y values to
    /// (0,1,0) or (0,-1,0). Unknown values, and values that cannot be unboxed as FlipRotation such
    /// as null or another type, give (0,1,0).
    /// </summary>
    public class RotationToVector3D : System.Windows.Data.IValueConverter
    {
       
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                switch ((FlipRotation)value)
                {
                    case FlipRotation.ForwardX:
                        return new Vector3D(1, 0, 0);
                    
                    case FlipRotation.ForwardY:
                        return new Vector3D(0, 1, 0);

                    case FlipRotation.ReverseX:
                        return new Vector3D(-1, 0, 0);

                    case FlipRotation.ReverseY:
                        return new Vector3D(0, -1, 0);

                    default:
                        return new Vector3D(0, 1, 0);

                }
            }
            catch (Exception)
            {
                return new Vector3D(0, 1, 0);
            }
        }

        /// <summary>
        /// Always throws, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns Visible when the bound bool equals the ConverterParameter, parsed with bool.Parse.
    /// For example, value false with parameter "False" gives Visible. A missing parameter gives
    /// Hidden; parameter text other than true or false makes bool.Parse throw. Hidden, unlike
    /// Collapsed, keeps the element's layout space.
    /// </summary>
    public class BoolToVisibility : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                return Visibility.Hidden;
            }
            bool currentValue = (bool)value;
            bool conditionValue = bool.Parse(parameter.ToString());
            if (currentValue == conditionValue)
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same rule as BoolToVisibility but returns opacity 1.0 on a match and 0.0 on a mismatch or
    /// when no parameter is given.
    /// </summary>
    public class BoolToOpacity : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null)
            {
                return 0.0;
            }
            bool currentValue = (bool)value;
            bool conditionValue = bool.Parse(parameter.ToString());
            if (currentValue == conditionValue)
            {
                return 1.0;
            }
            else
                return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
