namespace QuadernoElettronico.ui.messages;

/// <summary>
/// Identifica il tipo di messaggio, le MessageClass possono mandare tutti i tipi di
/// messaggio.
/// </summary> 
public enum MessageType {

    /// <summary>
    /// Viene mandato quando la UI si mette in modalità Presenter oppure quando la UI aziona i
    /// propri controlli.
    /// </summary>
    DisableNoteEditing,

    /// <summary>
    /// Viene mandato quando la UI si mette in modalità Teacher e non ha i controlli attivi disponibili.
    /// </summary>
    EnableNoteEditing,

    /// <summary>
    /// Viene mandato dalla pagina quando si è verificata una modifica che può essere salvata o meno.
    /// </summary>
    NoteModified
}
