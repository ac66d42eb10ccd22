using UnityEngine;

/// <summary>
/// A common orientation for UniWebView.
/// </summary>
public enum UniWebViewOrientation {
    /// <summary>
    /// The portrait orientation, including both upside down and not.
    /// </summary>
    Portrait,
    /// <summary>
    /// The landscape orientation, including both left and right.
    /// </summary>
    LandScape
}

/// <summary>
/// A common enum of edges to perform different transitions.
/// </summary>
public enum UniWebViewTransitionEdge {
    /// <summary>
    /// Do not show transition. Normal switch between webview.
    /// </summary>
    None,
    /// <summary>
    /// Transition from, or to top.
    /// </summary>
    Top,
    /// <summary>
    /// Transition from, or to left.
    /// </summary>
    Left,
    /// <summary>
    /// Transition from, or to bottom.
    /// </summary>
    Bottom,
    /// <summary>
    /// Transition from, or to right.
    /// </summary>
    Right
}
