// Stand-in for the DevExpress.Blazor package: the enums the channel form names, with those members only.
namespace DevExpress.Blazor;

public enum CaptionPosition { Horizontal }
public enum ToolbarItemAlignment { Default, Right }
public enum ButtonRenderStyle { Danger, Success, Secondary }
public enum ToolbarItemRenderStyleMode { Outline }
public enum TabsRenderMode { OnDemand }
public enum GroupExpandButtonDisplayMode { Always }
public enum LayoutAnimationType { Fade }
public enum MemoResizeMode { Disabled }
public enum SpinButtonsShowMode { OnTouchScreen }

public class ToolbarItemClickEventArgs : EventArgs { }

/// <summary>The group handed to a group's HeaderTemplate.</summary>
public interface IFormLayoutGroupInfo { }
