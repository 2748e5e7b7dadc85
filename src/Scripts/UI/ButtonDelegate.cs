// What a popup button does when pressed.
public delegate void ButtonDelegate();
