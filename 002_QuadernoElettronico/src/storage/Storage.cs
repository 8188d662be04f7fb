/*
 * Keeps the notebook data in a SQLite file through Dapper and opens a new connection for every
 * call. Construction creates the tables if needed, and PopulateTables then seeds default
 * registers, classes and notebooks where they are missing. New records are made in two steps: a
 * GetNew method inserts a blank row and returns it with its id, and the caller sets fields and
 * writes them through Update, which signs the record first. The read methods look rows up by id,
 * key or parent id and return null or an empty sequence when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalviTo.config;
using Dapper;
using Dapper.Contrib.Extensions;
using Microsoft.Data.Sqlite;
using QuadernoElettronico.Common;

namespace QuadernoElettronico.storage;


public class Storage {

    String _connectionString;
    AppGlobals _appGlobals;

    public Storage( String filename, AppGlobals appGlobals, Config config ) {
        _connectionString = _CreateConnectionString(filename);
        _appGlobals = appGlobals;
        // Tables are created at construction, but rows are seeded only when PopulateTables is
        // called, which needs the AppGlobals config, licence and app config to be ready.
        _CreateTables();
    }

    public void PopulateTables() {
        _PopulateTables( _appGlobals.Config );
    }

    /// <summary>
    /// Signs before writing so that the stored signature matches the fields being saved; Dapper
    /// opens the closed connection for the call and closes it again.
    /// </summary>
    public void Update<T>( T t ) where T : class, ISignable {
        using( var conn = new SqliteConnection( _connectionString ) ) {
            t.Sign();
            conn.Update( t );
        }
    }

    /// <summary>
    /// Returns the first row for the note or null; Player and Recorder both use whichever row this
    /// returns.
    /// </summary>
    public AudioFile? GetAudioFileByNoteId( long noteId ) {
        AudioFile? audioFile = null;
        using( var conn = new SqliteConnection( _connectionString ) ) {
            var sql = "select * from AudioFiles where NoteId = @NoteId";
            audioFile = conn.QueryFirstOrDefault<AudioFile>( sql, new { NoteId = noteId } );
        }
        return audioFile;
    }

    /// <summary>
    /// Inserts an empty row only to obtain its id; the caller fills the fields and saves them with
    /// Update. The other GetNew methods follow the same pattern.
    /// </summary>
    public AudioFile GetNewAudioFile() {

        var note = new AudioFile();    

        using( var conn = new SqliteConnection( _connectionString ) ) {
            // Insert returns the new row id, which is copied back because the new object does not
            // carry it yet.
            long noteId = conn.Insert( note );
            note.Id = noteId;
        }

        return note;
    }

    public Note GetNewNote() {

        var note = new Note();    

        using( var conn = new SqliteConnection( _connectionString ) ) {
            long noteId = conn.Insert( note );
            note.Id = noteId;
        }

        return note;
    }

    public Page GetNewPage() {

        var page = new Page();

        using( var conn = new SqliteConnection( _connectionString ) ) {
            long pageId = conn.Insert( page );
            page.Id = pageId;
        }

        return page;
    }

    public Class GetNewClass() {

        Class result = new Class{};
        using( var conn = new SqliteConnection( _connectionString ) ) {
            long insertedId = conn.Insert( result );
            result.Id = insertedId;
        }

        return result;
    }

    public Notebook GetNewNotebook() {

        Notebook result = new Notebook{};

        using( var conn = new SqliteConnection( _connectionString ) ) {
            long insertedId = conn.Insert( result );
            result.Id = insertedId;
        }

        return result;    
    }

    public Register GetNewRegister() {

        Register result = new Register{};

        using( var conn = new SqliteConnection( _connectionString ) ) {
            long insertedId = conn.Insert( result );
            result.Id = insertedId;
        } 

        return result;       
    }

    /// <summary>
    /// Key is unique in the table, so at most one register matches; null means the key is absent.
    /// </summary>
    public Register? GetRegisterByKey( string key ) { 
        using( var conn = new SqliteConnection( _connectionString ) ) {
            var sql = "select * from Registers where Key = @Key";
            return conn.QueryFirstOrDefault<Register>( sql, new { Key = key } );
        }
    }

    /// <summary>
    /// Deletes only the row that GetAudioFileByNoteId returns; a note with no audio is left as it
    /// is.
    /// </summary>
    public void DeleteAudioFromNoteId( long noteId ) {

        var audioFile = GetAudioFileByNoteId(noteId);
        if( audioFile != null ) {
            using( var conn = new SqliteConnection( _connectionString ) ) {
                conn.Delete( audioFile );
            }
        }
    }

    public IEnumerable<Class> GetClasses() {
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.GetAll<Class>();
        }        
    }

    public IEnumerable<Notebook> GetNotebooksFromClassId( long classId ) {
        using( var conn = new SqliteConnection( _connectionString ) ) {
            var sql = "select * from Notebooks where ClassId = @ClassId";
            // Dapper buffers query results by default, so the returned sequence stays readable
            // after the connection is disposed.
            return conn.Query<Notebook>( sql, new { ClassId = classId } );
        }           
    }

    public Page? GetPageById( long id ) {
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.Get<Page>(id);
        }     
    }

    public Notebook? GetNotebookById( long id ) {
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.Get<Notebook>(id);
        }
    }

    public IEnumerable<Note> GetNotesByPageId( long pageId ) {
        // Notes come back in ascending Position order.
        var sql = "select * from Notes where PageId = @PageId order by Position asc";
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.Query<Note>( sql, new { PageId = pageId } );
        }
    }

    public Class? GetClassById( long id ) {
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.Get<Class>(id);
        }
    }

     /// <summary>
     /// Returns the first match, or null when the notebook has no page with that number.
     /// </summary>
     public Page? GetPageByNumberAndNotebookId( int pageNumber, long notebookId ) {
        var sql = "select * from Pages where PageNumber = @PageNumber and NotebookId = @NotebookId";
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.QueryFirstOrDefault<Page>( sql, new { PageNumber = pageNumber, NotebookId = notebookId } );
        }
    }

    public IEnumerable<Page> GetOrderedPagesByNotebookId( long notebookId ) {
        // Pages come back in ascending PageNumber; gaps in the numbering are returned as they are.
        var sql = "select * from Pages where NotebookId = @NotebookId order by PageNumber asc";
        using( var conn = new SqliteConnection( _connectionString ) ) {
            return conn.Query<Page>( sql, new { NotebookId = notebookId } );
        }
    }

    void _CreateTables() {
        using( var conn = new SqliteConnection( _connectionString ) ) {

            // Every statement uses if not exists, so running this on an existing database leaves
            // its tables and rows untouched; AUTOINCREMENT keeps deleted ids from being reused.
            conn.Execute(
                    $@"create table if not exists Classes
                        (Id integer primary key AUTOINCREMENT,
                         Name text,
                         Icon text,
                         Signature blob);"
            );

            conn.Execute(
                    $@"create table if not exists Notebooks
                        (Id integer primary key AUTOINCREMENT,
                         Name text,
                         Icon text,
                         LastPageId integer,
                         ClassId integer,
                         Signature blob);"
            );

            conn.Execute(
                    $@"create table if not exists Pages 
                        (Id integer primary key AUTOINCREMENT, 
                         Name text, 
                         Type text,
                         Grade text,
                         Text text,
                         NotebookId integer,
                         PageNumber integer,
                         ImageData blob,
                         Signature blob);"
            );

            conn.Execute(
                    $@"create table if not exists Notes
                        (Id integer primary key AUTOINCREMENT,
                         Position integer,
                         Text text,
                         PageId integer);"
            );

            conn.Execute(
                    $@"create table if not exists AudioFiles
                        (Id integer primary key AUTOINCREMENT,
                         AudioData blob,
                         NoteId integer,
                         WaveFormat blob);"
            );

            conn.Execute(
                    $@"create table if not exists Registers
                        (Id integer primary key AUTOINCREMENT,
                         Key text UNIQUE,
                         Value text,
                         Signature blob);"
            );            
        }
    }

    void _PopulateTables( Config config ) {

        // Order matters: notebooks are created for each existing class, so classes must be seeded
        // first.
        _PopulateRegistersTable(config);
        _PopulateClassTable();
        _PopulateNotebooksTable();
    }

    void _PopulateRegistersTable( Config config ) {
       Register? optionsRegister = GetRegisterByKey( "QuadernoElettronico.Constants.OptionsKey" );
        if( optionsRegister == null ) {

            // non esiste nel DB lo creo ora con valori di default.
            var options = new Options{};
            // When the config gives no default admin password, a random GUID string is used
            // instead.
            var defaultAdminPassword = Guid.NewGuid().ToString();
            var adminPassword = config.Get( Constants.DEFAULT_ADMIN_PASSWORD );
            adminPassword = adminPassword is null ? defaultAdminPassword : adminPassword;
            options.AdminPassword = adminPassword;
            optionsRegister = GetNewRegister();
            optionsRegister.Key = "QuadernoElettronico.Constants.OptionsKey";
            // The options are stored as their serialized text under a fixed key, and Update signs
            // the register.
            optionsRegister.Value = options.Serialize();
            Update( optionsRegister );
        }
    }

    void _PopulateNotebooksTable() {

        var classes = GetClasses();

        foreach( var c in classes ) {

            var notebooks = GetNotebooksFromClassId( c.Id ).ToList();
            
            // Only classes with no notebooks at all are seeded, so running this again adds nothing
            // to classes that already have some.
            if( notebooks.Count == 0 ) {

                int i = 0;
                int c1 = 0;
                foreach( var notebookName in _appGlobals.AppConfig.DefaultNotebooks ) {

                    var cover = Constants.INDEX_TO_NOTEBOOK_COVER[i];
                    var notebook = GetNewNotebook();
                    notebook.Icon = cover;
                    notebook.Name = notebookName;
                    notebook.ClassId = c.Id;
                    Update( notebook );
                    // Covers cycle through indices 0 to 11: with 14 default names the covers are 0
                    // through 11, then 0 and 1.
                    i = ++i % 12;

                    // se la licenza prevede un massimo di quaderni inferiore al numero
                    // dei quaderni previsti di default, fermo il caricamento.
                    c1 = ++c1;
                    // c1 counts the notebooks created; with MaxNotebooks 3 and 5 names, three are
                    // created. The check comes after each creation, so at least one notebook is
                    // made whenever the list is not empty.
                    if( c1 >= _appGlobals.Licence.MaxNotebooks ) {
                        break;
                    }

                }
            }
        }
    }

    void _PopulateClassTable() {

        // legge prima classe e se non ci sono classi le crea.
        Class? prima = null;
        var sql = "select * from Classes where Name = @ClassName";
        using( var conn = new SqliteConnection( _connectionString ) ) {
            prima = conn.QueryFirstOrDefault<Class>( sql, new { ClassName = QuadernoElettronico.Common.Constants.CLASSE_PRIMA } );
        }

        // Only the first class's name is checked; when it is missing, all five classes are
        // inserted in order, so on a fresh database their ids ascend from first to fifth.
        if( prima == null ) {

            // Crea la prima classe.
            var pr = GetNewClass();
            pr.Name = QuadernoElettronico.Common.Constants.CLASSE_PRIMA;
            Update( pr );    


            // Crea la seconda classe.
            var se = GetNewClass();
            se.Name = QuadernoElettronico.Common.Constants.CLASSE_SECONDA;
            Update( se );

            // Crea la terza classe.
            var te = GetNewClass();
            te.Name = QuadernoElettronico.Common.Constants.CLASSE_TERZA;
            Update( te );

            // Crea la quarta classe.
            var qu = GetNewClass();
            qu.Name = QuadernoElettronico.Common.Constants.CLASSE_QUARTA;
            Update( qu );

            // Crea la quinta classe.
            var qi = GetNewClass();
            qi.Name = QuadernoElettronico.Common.Constants.CLASSE_QUINTA;
            Update( qi );
        }
    }

    string _CreateConnectionString( string filename ) {

        var connString = new SqliteConnectionStringBuilder();
        connString.DataSource = filename;
        // ReadWriteCreate creates the database file if it does not exist.
        connString.Mode = SqliteOpenMode.ReadWriteCreate;
        
        return connString.ToString();
    }
}
