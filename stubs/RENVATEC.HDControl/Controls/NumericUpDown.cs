// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using RENVATEC.HDControl.Data;

namespace RENVATEC.HDControl.Controls
{
    /// <summary>
    /// Number input: a TextBox with up/down repeat buttons, built in code and hosted as the only visual child.
    /// Value is kept within [Minimum, Maximum]; ValueChanged is raised whenever Value changes.
    /// </summary>
    public class NumericUpDown : Control
    {
        private const double Step = 1;

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(NumericUpDown),
            new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(NumericUpDown),
            new PropertyMetadata(double.MaxValue, OnRangeChanged));

        private readonly Grid _root;
        private readonly TextBox _text;

        public NumericUpDown()
        {
            _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center, MinWidth = 30 };
            _text.LostKeyboardFocus += (s, e) => CommitText();
            _text.PreviewKeyDown += OnTextKeyDown;

            RepeatButton up = MakeButton("M0,4 L4,0 L8,4 Z", () => Value += Step);
            RepeatButton down = MakeButton("M0,0 L4,4 L8,0 Z", () => Value -= Step);

            _root = new Grid();
            _root.ColumnDefinitions.Add(new ColumnDefinition());
            _root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _root.RowDefinitions.Add(new RowDefinition());
            _root.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(_text, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            _root.Children.Add(_text);
            _root.Children.Add(up);
            _root.Children.Add(down);

            AddVisualChild(_root);
            AddLogicalChild(_root);
            Focusable = false;
            UpdateText();
        }

        public event EventHandler<FunctionEventArgs<double>> ValueChanged;

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException(nameof(index));
            return _root;
        }

        protected override System.Collections.IEnumerator LogicalChildren => new[] { _root }.GetEnumerator();

        protected override Size MeasureOverride(Size constraint)
        {
            _root.Measure(constraint);
            return _root.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _root.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private static RepeatButton MakeButton(string geometry, Action click)
        {
            var button = new RepeatButton
            {
                Width = 18,
                Padding = new Thickness(0),
                Focusable = false,
                Content = new Path { Data = Geometry.Parse(geometry), Fill = Brushes.DimGray },
            };
            button.Click += (s, e) => click();
            return button;
        }

        private void OnTextKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    CommitText();
                    break;
                case Key.Up:
                    CommitText();
                    Value += Step;
                    break;
                case Key.Down:
                    CommitText();
                    Value -= Step;
                    break;
                default:
                    return;
            }
            _text.SelectAll();
            e.Handled = true;
        }

        // Takes the typed number; anything unparsable is replaced by the current value.
        private void CommitText()
        {
            if (double.TryParse(_text.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double typed))
                Value = typed;
            UpdateText();
        }

        private void UpdateText()
        {
            _text.Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var n = (NumericUpDown)d;
            double v = (double)baseValue;
            if (double.IsNaN(v))
                return n.Minimum > double.MinValue ? n.Minimum : 0.0;
            return Math.Max(n.Minimum, Math.Min(n.Maximum, v));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var n = (NumericUpDown)d;
            n.UpdateText();
            n.ValueChanged?.Invoke(n, new FunctionEventArgs<double>((double)e.NewValue));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }
}
