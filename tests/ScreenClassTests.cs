using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Days.LrdUtility;
using Xunit;

namespace Days.LrdUtility.Tests
{
    public class ScreenClassTests
    {
        // Mono binds a call to CurrentScreen(POINT) only after it has loaded the Window of the WPF
        // overload beside it, and WPF isn't here, so the test finds the overload by its parameter.
        private static Screen CurrentScreen(Tools.POINT pos)
        {
            foreach (MethodInfo m in typeof(ScreenClass).GetMethods())
            {
                try
                {
                    if (m.Name == "CurrentScreen" && m.GetParameters()[0].ParameterType == typeof(Tools.POINT))
                    {
                        return (Screen)m.Invoke(null, new object[] { pos });
                    }
                }
                catch (FileNotFoundException)
                {
                }
            }
            return null;
        }

        [Fact]
        public void CurrentScreenAndListUpScreenFindTheScreens()
        {
            Screen primary = Screen.PrimaryScreen;
            var inside = new Tools.POINT { X = primary.Bounds.X + 1, Y = primary.Bounds.Y + 1 };
            var outside = new Tools.POINT { X = -100000, Y = -100000 };

            Assert.Equal(primary.Bounds, CurrentScreen(inside).Bounds);
            Assert.Equal(primary.Bounds, CurrentScreen(outside).Bounds);
            Assert.Equal(Screen.AllScreens.Select(s => new System.Windows.Point(s.Bounds.X, s.Bounds.Y)), ScreenClass.ListUpScreen());
        }
    }
}
