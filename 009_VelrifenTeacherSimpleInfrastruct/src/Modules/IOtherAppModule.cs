/*
 * Contract for other applications. It lists OtherApplicationInfo entries, loads an icon
 * ImageSource from a full file path, and shows a window under an owner. It also exposes
 * AppChangedEvent as a plain EventHandler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Velrifen.TeacherSimple.Infrastructure.Models;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IOtherAppModule
    {
        ImageSource GetAppIcon(string fileFullName);
        void Show(System.Windows.Window owner);
        void Close();
        List<OtherApplicationInfo> GetAll();
        bool IsStarted { get; }
        event EventHandler AppChangedEvent;
    }
}
