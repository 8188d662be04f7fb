namespace QuadernoElettronico.storage;

/// <summary>
/// Interfaccia per generare il checksum del BLOB del record corrispondente.
/// </summary>
public interface ISignable {

    /// <summary>
    /// Computes and stores the checksum of the record's current values.
    /// </summary>
    void Sign();

    bool HasValidSignature();

}
