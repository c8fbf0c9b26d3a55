// Stand-ins for the parts of Syncfusion.Blazor.Popups.SfDialog (Syncfusion.Blazor is not served here):
// each hands its parameters to the dialog around it.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;

namespace Syncfusion.Blazor.Popups;

/// <summary>
/// These event arguments have no members in this stub, while Syncfusion's carry event details such
/// as the Cancel flag of BeforeOpenEventArgs.
/// </summary>
public class BeforeOpenEventArgs { }
public class CloseEventArgs { }
public class OverlayModalClickEventArgs { }
public enum DialogEffect { None, Fade, Zoom }

public class DialogEvents : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }
    [Parameter] public EventCallback<BeforeOpenEventArgs> OnOpen { get; set; }
    [Parameter] public EventCallback<CloseEventArgs> Closed { get; set; }
    [Parameter] public EventCallback<OverlayModalClickEventArgs> OnOverlayModalClick { get; set; }

    protected override void OnParametersSet()
    {
        if (OnOpen.HasDelegate) Dialog.OnOpen = OnOpen;
        if (Closed.HasDelegate) Dialog.Closed = Closed;
        if (OnOverlayModalClick.HasDelegate) Dialog.OnOverlayModalClick = OnOverlayModalClick;
    }
}

public class DialogTemplates : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }
    [Parameter] public RenderFragment Content { get; set; }

    protected override void OnParametersSet() => Dialog.Content = Content;
}

public class DialogButtons : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void OnParametersSet() => Dialog.Buttons = ChildContent;
}

public class DialogAnimationSettings : ComponentBase
{
    /// <summary>
    /// Effect is taken but never applied here, unlike Syncfusion, where it picks the dialog's open
    /// and close animation.
    /// </summary>
    [Parameter] public DialogEffect Effect { get; set; }
}

public class DialogButton : ComponentBase
{
    [Parameter] public string Content { get; set; }
    [Parameter] public bool IsPrimary { get; set; }
    [Parameter] public string IconCss { get; set; }
    [Parameter] public IconPosition IconPosition { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddMultipleAttributes(1, Attributes);
        builder.AddAttribute(2, "class", IsPrimary ? "e-btn e-primary" : "e-btn");
        builder.AddAttribute(3, "onclick", OnClick);
        RenderFragment icon = iconBuilder =>
        {
            iconBuilder.OpenElement(0, "span");
            iconBuilder.AddAttribute(1, "class", "e-btn-icon " + IconCss);
            iconBuilder.CloseElement();
        };
        if (IconPosition == IconPosition.Left) builder.AddContent(4, icon);
        builder.AddContent(5, Content);
        if (IconPosition == IconPosition.Right) builder.AddContent(6, icon);
        builder.CloseElement();
    }
}
