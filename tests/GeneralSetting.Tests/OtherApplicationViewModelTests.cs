using System.Collections.Generic;
using System.Linq;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.OtherApplication.Model;
using Velrifen.TeacherSimple.OtherApplication.Views;
using Xunit;

namespace GeneralSetting.Tests
{
    /// <summary>
    /// The quick-launch app list: the dock order the toolbar shows, kept in setting.ini.
    /// </summary>
    [Collection("setting.ini")]
    public class OtherApplicationViewModelTests
    {
        private static void SaveApps(params OtherApplicationInfo[] apps)
        {
            OptionMgr.Instance.SaveSettings(new OtherApplicationOption { Apps = apps.ToList() });
        }

        private static OtherApplicationInfo App(string name, int showOrder)
        {
            return new OtherApplicationInfo { FullName = "/apps/" + name + ".exe", ShowOrder = showOrder };
        }

        private static List<string> Names(IEnumerable<ApplicationModel> apps)
        {
            return apps.Select(x => x.Name).ToList();
        }

        [Fact]
        public void TheDockHoldsTheShownAppsInShowOrder()
        {
            SaveApps(App("a", 2), App("b", -1), App("c", 0), App("d", 1));

            var viewModel = new OtherApplicationViewModel();

            Assert.Equal(new[] { "a", "b", "c", "d" }, Names(viewModel.Apps.Take(4)));
            Assert.Equal(new[] { "c", "d", "a" }, Names(viewModel.ShowApps));
            Assert.True(viewModel.Apps[1].IsAdd);
            Assert.False(viewModel.Apps[0].IsAdd);
        }

        [Fact]
        public void AddingMovingAndRemovingRenumbersTheDockAndSavesIt()
        {
            SaveApps(App("a", 2), App("b", -1), App("c", 0), App("d", 1));
            var viewModel = new OtherApplicationViewModel();
            int saved = 0;
            viewModel.Saved += (s, e) => saved++;
            var a = viewModel.Apps[0];
            var b = viewModel.Apps[1];
            var d = viewModel.Apps[3];

            viewModel.ShowAt(b, 0);          // b dropped on c: b c d a
            viewModel.RemoveFromShow(d);     // b c a
            viewModel.ShowAt(b, 2);          // b dropped on a: c b a
            viewModel.Save();

            Assert.Equal(new[] { "c", "b", "a" }, Names(viewModel.ShowApps));
            Assert.False(b.IsAdd);
            Assert.True(d.IsAdd);
            Assert.Equal(1, saved);
            var stored = OtherApplicationViewModel.LoadAll().ToDictionary(x => x.FullName, x => x.ShowOrder);
            Assert.Equal(2, stored["/apps/a.exe"]);
            Assert.Equal(1, stored["/apps/b.exe"]);
            Assert.Equal(0, stored["/apps/c.exe"]);
            Assert.Equal(-1, stored["/apps/d.exe"]);
        }
    }
}
