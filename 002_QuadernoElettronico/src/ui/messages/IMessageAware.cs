using System;

namespace QuadernoElettronico.ui.messages;

/// <summary>
/// Interfaccia che definisce come un oggetto rispondenda ai messaggi.
/// </summary>
public interface IMessageAware {

    /// <summary>
    /// Handles a message; sender identifies the object that sent it.
    /// </summary>
    void ProcessMessage( Message m, IMessageAware sender );

    Guid GetGuid();
}
