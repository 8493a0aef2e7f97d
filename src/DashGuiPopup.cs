/*
 * An empty subclass that gives popups a shared base over the animator-controlled panel.
 */
using ALLETOR.GuiManager;
using ALLETOR.Messenger;

public class DashGuiPopup : GuiAnimatorControlledByPanel
{
}
