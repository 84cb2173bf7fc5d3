// Stand-in for the store-app (UWP) platform's Windows.Foundation.Point: a point with X and Y
// as double. Equal points are equal, so points work as dictionary keys.
namespace Windows.Foundation
{
    public record struct Point(double X, double Y);
}
