/*
 * Wraps an exception raised during the initial load with an optional replacement message, a flag
 * for showing an error window, and a list of buttons, each pairing a label, a callback and a yes
 * or no type. Message prefers the custom text over the exception's own. ErrorCode reads a code
 * only from a SOLLERIOException. WithCustomMessage returns the same instance, so it can be chained
 * onto a constructor call.
 */
using System;
using System.Collections.Generic;

public class InitialLoadError
{
    public Exception error;
    public string customMessage;
    public bool shouldShowErrorWindow;
    public List<InitialLoadErrorButtonData> initialLoadErrorButtonList;

    public InitialLoadError(Exception error)
    {
        this.error = error;
        // An empty custom message means Message falls back to the exception text.
        this.customMessage = string.Empty;
        this.shouldShowErrorWindow = false;
        this.initialLoadErrorButtonList = new List<InitialLoadErrorButtonData>();
    }

    public InitialLoadError(Exception error, bool shouldShowErrorWindow)
    {
        this.error = error;
        this.customMessage = string.Empty;
        this.shouldShowErrorWindow = shouldShowErrorWindow;
        this.initialLoadErrorButtonList = new List<InitialLoadErrorButtonData>();
    }

    public string Message
    {
        get
        {
            // IsNullOrEmpty treats null and "" alike, so setting either one restores the
            // exception's message.
            if (string.IsNullOrEmpty(this.customMessage))
            {
                return this.error.Message;
            }
            else
            {
                return this.customMessage;
            }
        }
    }

    public string ErrorCode
    {
        get
        {
            // The is test is false for null, so only a SOLLERIOException yields a code, and every
            // other case gives an empty string.
            if(this.error != null && this.error is SOLLERIOException)
            {
                return (this.error as SOLLERIOException).ErrorCode;
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Mutates and returns this object, as in new InitialLoadError(ex,
    /// true).WithCustomMessage(text).
    /// </summary>
    public InitialLoadError WithCustomMessage(string message)
    {
        this.customMessage = message;

        return this;
    }

    /// <summary>
    /// Buttons are appended in call order, and duplicates are kept.
    /// </summary>
    public void AddButton(string buttonMessage, Action buttonAction, InitialLoadErrorButtonData.ButtonType buttonType)
    {
        this.initialLoadErrorButtonList.Add(new InitialLoadErrorButtonData(buttonMessage, buttonAction, buttonType));
    }

}

/// <summary>
/// As a struct, an entry read from the list is a copy, so changing its fields leaves the stored
/// entry unchanged.
/// </summary>
public struct InitialLoadErrorButtonData
{
    public enum ButtonType
    {
        YES = 0,
        NO,
    }
    public string buttonMessage;
    public Action buttonAction;
    public ButtonType buttonType;

    public InitialLoadErrorButtonData(string buttonMessage, Action buttonAction, ButtonType buttonType)
    {
        this.buttonMessage = buttonMessage;
        this.buttonAction = buttonAction;
        this.buttonType = buttonType;
    }
}
