/*
 * Wraps a private disposable list of ProgramConstitution items, exposed only through a read-only
 * integer indexer.
 */
using System;

using Smart;

/// <summary>
/// ProgramConstitutions
/// </summary>
public class ProgramConstitutions : Disposable
{
    private DisposableList<ProgramConstitution> Items = new DisposableList<ProgramConstitution>();

    public ProgramConstitution this[int Index] => Items[Index];
}
