/*
 * Disposable selectable input: settable Checked and Selected, read-only Text, Key and Enabled.
 */
using System;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView {
    public interface ISelectionInputWrapper : IDisposable {
        bool Checked { get; set; }
        string Text { get; }
        string Key { get; }
        bool Selected { get; set; }
        bool Enabled { get; }
    }
}
