using System;

namespace LANNOTRA
{
  /// <summary>
  /// Serializable has no effect on a static class, which is never instantiated.
  /// </summary>
  [Serializable()]
  public static class EventCenter
  {
    //{ add remove subscription manager for Exception Raised
    public delegate void ExceptionHandler(string exceptionSource, string msg);
    public static event ExceptionHandler ExceptionEvent;

    /// <summary>
    /// Each raiser invokes its event directly, so calling it before any handler has subscribed
    /// throws a NullReferenceException; subscribe first.
    /// </summary>
    public static void Raise(string exceptionSource, string message)
    {
      // Handlers run synchronously on the caller's thread, and an exception from one stops the
      // rest.
      ExceptionEvent(exceptionSource, message);
    }

    // add remove subscription manager for Find IO
    public delegate void IOFoundEventHandler(CIO ioModule);
    public static event IOFoundEventHandler FindIOEvent;

    public static void FindIO(CIO io)
    {
      FindIOEvent(io);
    }

    // add remove subscription manager for window Activated
    public delegate void FormActivatedHandler(string id, IntPtr handle);
    public static event FormActivatedHandler FormActivatedEvent;

    /// <summary>
    /// Raises FormActivatedEvent; the method and event names differ, so search for both when
    /// tracing subscribers.
    /// </summary>
    public static void ActivatedEvent(string id, IntPtr handle)
    {
      FormActivatedEvent(id, handle);
    }

    // add remove subscription manager for Searching Progress
    public delegate void SearchingProgressHandler(CIO ioModule);
    public static event SearchingProgressHandler SearchingEvent;

    public static void SearchProgress(CIO io)
    {
      SearchingEvent(io);
    }

    // add remove subscription manager for Address changed
    public delegate void ChangeAddressHandler(byte address);
    /// <summary>
    /// This event and the two below it start in lower case, unlike the other events here.
    /// </summary>
    public static event ChangeAddressHandler updateAddressEvent;

    public static void UpdateAddress(byte address)
    {
      updateAddressEvent(address);
    }

    // add remove subscription manager for raise config event
    public delegate void ConfigEventHandler(int grade, string title, string message);
    public static event ConfigEventHandler doConfigEvent;

    public static void ConfigEvent(int grade, string title, string message)
    {
      doConfigEvent(grade, title, message);
    }

    // add remove subscription manager for updated DI/DO
    public delegate void UpdatedIOHandler(CIO io);
    public static event UpdatedIOHandler doUpdateIOEvent;

    public static void OnUpdateIOEvent(CIO io)
    {
      doUpdateIOEvent(io);
    }

    // add remove subscription manager for remote 8K auto config
    public delegate void AutoConfigEventHandler(short slot, AutoConfigStruct configStruct);
    public static event AutoConfigEventHandler AutoConfigEvent;

    /// <summary>
    /// Passes the caller's AutoConfigStruct as is, so handlers see and can change the same lists.
    /// </summary>
    public static void OnAutoConfig(short slot, AutoConfigStruct configStruct)
    {
      AutoConfigEvent(slot, configStruct);
    }

    // add remove subscription manager for Protocol changed
    public delegate void ProtocolChangedHandler(int protocol);
    public static event ProtocolChangedHandler ProtocolChangedEvent;

    public static void OnProtocolChanged(int protocol)
    {
      ProtocolChangedEvent(protocol);
    }
  }
}
