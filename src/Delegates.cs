/*
 * Declares callback delegates; OnCommandReceived accepts any number of string arguments through
 * params.
 */
using UnityEngine;


public delegate void OnTimeoutDelegate();
public delegate void OnErrorReceivedDelegate();
public delegate void OnClosedDelegate();

public delegate void OnCommandReceived(params string[] args);
