/*
 * Adds mouse-wheel zoom, left-button drag panning and tap detection to an Avalonia Image by
 * handling pointer events on its container. The image's render transform is a scale followed by a
 * translate, centred on the image. Wheel events change the scale, drags change the translate, and
 * Clamp then keeps the translate within the scaled image's overhang. Panning works only while
 * zoomed above 1, and a press and release with little movement counts as a tap.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Transformation;

namespace JalriTia.PC.Behaviors;

public sealed class ZoomPanController
{
    private const double MinScale = 1;
    private const double MaxScale = 5;
    private const double TapMovementThreshold = 6;

    private readonly Image _image;
    private readonly Control _container;
    private readonly ScaleTransform _scale = new();
    private readonly TranslateTransform _translate = new();
    private readonly Action? _onTap;

    private bool _isPressed;
    private Point _pressStart;
    private double _dragStartX;
    private double _dragStartY;

    public ZoomPanController(Image image, Control container, Action? onTap = null)
    {
        _image = image;
        _container = container;
        _onTap = onTap;
        var group = new TransformGroup();
        group.Children.Add(_scale);
        group.Children.Add(_translate);
        _image.RenderTransform = group;
        _image.RenderTransformOrigin = new RelativePoint(0.5, 0.5, RelativeUnit.Relative);

        _container.PointerWheelChanged += OnWheelChanged;
        _container.PointerPressed += OnPressed;
        _container.PointerMoved += OnMoved;
        _container.PointerReleased += OnReleased;
    }

    public void Reset()
    {
        _scale.ScaleX = _scale.ScaleY = MinScale;
        _translate.X = _translate.Y = 0;
    }

    private void OnWheelChanged(object? sender, PointerWheelEventArgs e)
    {
        double previousScale = _scale.ScaleX;
        // Each wheel step changes the scale by 20% of its current value, then clamps it to 1..5;
        // for example 2 + 1 × 0.2 × 2 = 2.4.
        double scale = Math.Clamp(previousScale + e.Delta.Y * 0.2 * previousScale, MinScale, MaxScale);
        // At a limit the scale is unchanged, so the event is left unhandled and can reach other
        // handlers.
        if (Math.Abs(scale - previousScale) < 0.0001)
        {
            return;
        }

        _scale.ScaleX = _scale.ScaleY = scale;
        Clamp();
        e.Handled = true;
    }

    private void OnPressed(object? sender, PointerPressedEventArgs e)
    {
        if (!e.GetCurrentPoint(_container).Properties.IsLeftButtonPressed)
        {
            return;
        }

        _isPressed = true;
        _pressStart = e.GetPosition(_container);
        _dragStartX = _translate.X;
        _dragStartY = _translate.Y;
        // Capture keeps move and release events coming to the container even when the pointer
        // leaves it.
        e.Pointer.Capture(_container);
    }

    private void OnMoved(object? sender, PointerEventArgs e)
    {
        // At scale 1 the image fills its bounds, so there is nothing to pan.
        if (!_isPressed || _scale.ScaleX <= MinScale)
        {
            return;
        }

        Point point = e.GetPosition(_container);
        _translate.X = _dragStartX + (point.X - _pressStart.X);
        _translate.Y = _dragStartY + (point.Y - _pressStart.Y);
        Clamp();
    }

    private void OnReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (!_isPressed)
        {
            return;
        }

        _isPressed = false;
        e.Pointer.Capture(null);
        Point point = e.GetPosition(_container);
        // Uses the sum of the horizontal and vertical distances: a release 3 px right and 2 px
        // down (total 5) still counts as a tap.
        if (Math.Abs(point.X - _pressStart.X) + Math.Abs(point.Y - _pressStart.Y) < TapMovementThreshold)
        {
            _onTap?.Invoke();
        }
    }

    private void Clamp()
    {
        double scale = _scale.ScaleX;
        double width = _image.Bounds.Width;
        double height = _image.Bounds.Height;
        // Bounds are zero before layout, so clamping is skipped.
        if (width <= 0 || height <= 0)
        {
            return;
        }

        // Bounds are the unscaled size: with width 100 at scale 2 the image is 200 wide and
        // overhangs 50 on each side, so X may range from -50 to 50.
        double maxX = Math.Max(0, (width * scale - width) / 2);
        double maxY = Math.Max(0, (height * scale - height) / 2);
        _translate.X = Math.Clamp(_translate.X, -maxX, maxX);
        _translate.Y = Math.Clamp(_translate.Y, -maxY, maxY);
    }
}
