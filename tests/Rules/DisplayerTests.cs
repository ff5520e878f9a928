/*
 * Builds a "ui" object with one child per viewer, adds a ViewersController to it, and drives
 * Displayer.Instance by target object, by target type and by viewer type. Once the controller has
 * registered them, viewers start inactive; showing activates a viewer and hiding deactivates it.
 * The probe classes expose their protected Target, so a test can see which object a viewer
 * received. Add puts each viewer on its own child, so each one's activeSelf can be checked on its
 * own.
 */
using GoopEscape.Logic.GameField;
using UnityEngine;
using UnityLibrary.View;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>Display and Hide requests reach the viewers under a scene's ViewersController.</summary>
    public class DisplayerTests : GameTest
    {
        [Fact]
        public void RequestsReachTheFirstViewerRegisteredForTheirType()
        {
            var ui = new GameObject("ui");
            var first = Add<FieldProbe>(ui);
            var second = Add<FieldProbe>(ui);
            var notes = Add<NoteProbe>(ui);
            var banner = Add<Banner>(ui);
            // The controller is added after all the viewers exist, and the next line checks that
            // it left each of them inactive.
            ui.AddComponent<ViewersController>();
            Assert.All(new Component[] { first, second, notes, banner }, v => Assert.False(v.gameObject.activeSelf));

            // Field declares IField as its target type, so only the viewer-target route finds its viewer.
            var field = new Field(8, 9, null);
            Displayer.Instance.Display(field);
            // Plain Display looks up the object's own type, Field, and no viewer is registered for
            // that type.
            Assert.False(first.gameObject.activeSelf);
            Displayer.Instance.DisplayViewerWithTarget(field);
            Assert.True(first.gameObject.activeSelf);
            Assert.Same(field, first.Shown);
            // Only the first viewer registered for IField gets the request, so the second probe
            // stays hidden.
            Assert.False(second.gameObject.activeSelf);
            // Hiding by the interface type closes the viewer that Display opened by target.
            Displayer.Instance.Hide(typeof(IField));
            Assert.False(first.gameObject.activeSelf);

            var note = new Note();
            Displayer.Instance.Display(note);
            Assert.Same(note, notes.Shown);
            // Hide by the same instance closes the note's viewer.
            Displayer.Instance.Hide(note);
            Assert.False(notes.gameObject.activeSelf);

            // A viewer with no target is opened and closed by its own type.
            Displayer.Instance.Display(typeof(Banner));
            Assert.True(banner.gameObject.activeSelf);
            Displayer.Instance.Hide(typeof(Banner));
            Assert.False(banner.gameObject.activeSelf);
        }

        [Fact]
        public void AMessageShownFromAClosedMessagesCallbackStaysOpen()
        {
            var ui = new GameObject("ui");
            var window = Add<MessageWindow>(ui);
            ui.AddComponent<ViewersController>();
            var followUp = new MessageWindow.MessageWindowData("Saved");
            var first = new MessageWindow.MessageWindowData("Done", () => Displayer.Instance.Display(followUp));

            Displayer.Instance.Display(first);
            // Hiding the first message runs its callback, which shows the follow-up in the same
            // window, so the window stays active.
            Displayer.Instance.Hide(first);
            Assert.True(window.gameObject.activeSelf);
            Displayer.Instance.Hide(followUp);
            // The window closes only when the follow-up is hidden.
            Assert.False(window.gameObject.activeSelf);
        }

        /// <summary>
        /// Each viewer gets its own child object under the parent, so activating one never toggles
        /// another.
        /// </summary>
        private static T Add<T>(GameObject parent) where T : Component
        {
            var child = new GameObject(typeof(T).Name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        private sealed class Note
        {
        }

        private sealed class FieldProbe : BaseTargetViewer<IField>
        {
            public IField Shown { get { return Target; } }
        }

        private sealed class NoteProbe : BaseTargetViewer<Note>
        {
            public Note Shown { get { return Target; } }
        }

        private sealed class Banner : BaseViewer
        {
        }
    }
}
