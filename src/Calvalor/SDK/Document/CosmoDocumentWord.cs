using calvalor.SDK.Document.Classes;
using Calvalor.Scripting.SDKCore;
using Calvalor.Scripting.SDKCore.Enums;
using Calvalor.Scripting.SDKCore.Extensions;
using Calvalor.Scripting.SDKCore.Interfaces;
using Calvalor.Scripting.SDK.Document.Enum;
using DevExpress.XtraRichEdit;
using Microsoft.ClearScript;
using Microsoft.ClearScript.JavaScript;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace calvalor.SDK.Document
{
    /// <summary>
    /// Script-facing Word document built on a RichEditDocumentServer; instances are created only
    /// through loadDocument or loadDocumentAsync.
    /// </summary>
    [SDKClass("DocumentWord", initializationType: SDKInitializationType.Runtime)]
    public class CosmoDocumentWord : IDisposable, ITypeScriptInstanceBindable
    {
        private readonly RichEditDocumentServer _richEditDocumentServer;
        private readonly string _path;
        private bool disposedValue;
        private EncryptedFilePasswordRequestedEventHandler _loadPasswordHandler;
        private Func<CosmoDocumentWord, CosmoCalculateDocumentVariableEventArgs, Task> _currentCalculateDocumentVariableAction;

        /// <summary>
        /// Der SemaphoreSlim dient hier als Nicht-Reentrant-Lock, mit dem überwacht werden kann,
        /// ob ein <see cref="updateAllFields"/> aufruf bereits im Gange ist.
        /// Wir wollen nicht, dass solche Aufrufe verschachtelt (reentrant) werden.
        /// </summary>
        private readonly SemaphoreSlim _updateAllFieldsInProgressLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Fehler die wörhrend des <see cref="updateAllFields"/> aufrufes aufgetreten sind.
        /// Irgendwo hab ich mitbekommen, dass das RichEditDocumentServer Api es nicht so toll findet, wenn
        /// im Event-Handler für CalculateDocumentVariable Exceptions fliegen.
        /// Daher die Fehler erstmal sammeln und am Ende als Aggregate werfen.
        /// </summary>
        private readonly List<Exception> _updateAllFieldsExceptions = new List<Exception>();

        /// <summary>
        /// Erstellt eine neue Klasseninstanz.
        /// </summary>
        /// <param name="path">Der Dateipfad zu dem Dokument.</param>
        private CosmoDocumentWord(string path)
        {
            _path = path;
            _richEditDocumentServer = new RichEditDocumentServer();
        }

        /// <summary>
        /// Lädt das Dokument vom Dateipfad mit den angegebenen Lade-Optionen.
        /// </summary>
        /// <param name="loadOptions">Die Lade-Optionen.</param>
        /// <returns>Gibt „true“ bei Erfolg zurück, andernfalls „false“.</returns>
        private bool InternalLoadDocument(CosmoDocumentWordLoadOptions loadOptions)
        {
            // The handler has to be attached before loading because the password request is raised
            // during LoadDocument; it is removed right after so a later load cannot reuse this
            // password.
            AddPasswordHandler(loadOptions);

            var result = _richEditDocumentServer.LoadDocument(_path);

            // This runs only when LoadDocument returns; if it throws, the handler stays attached
            // until the next removal.
            RemovePasswordHandler();

            if (!result)
            {
                Serilog.Log.Error("Das Dokument konnte nicht geladen werden: {Path}", _path);
                return false;
            }

            // Protection can be removed only after a successful load, when Document holds the
            // loaded content.
            UnprotectIfOptionSet(loadOptions);

            return true;
        }

        /// <summary>
        /// Lädt das Dokument vom Dateipfad mit den angegebenen Lade-Optionen.
        /// </summary>
        /// <param name="loadOptions">Lade-Optionen.</param>
        /// <returns>Gibt „true“ bei Erfolg zurück, andernfalls „false“.</returns>
        private async Task<bool> InternalLoadDocumentAsync(CosmoDocumentWordLoadOptions loadOptions)
        {
            AddPasswordHandler(loadOptions);

            var result = await _richEditDocumentServer.LoadDocumentAsync(_path);

            RemovePasswordHandler();

            if (!result)
            {
                Serilog.Log.Error("Das Dokument konnte nicht geladen werden: {Path}", _path);
                return false;
            }

            UnprotectIfOptionSet(loadOptions);

            return true;
        }

        /// <summary>
        /// Fügt einen Event-Handler für das Passwort-Event hinzu.
        /// </summary>
        private void AddPasswordHandler(CosmoDocumentWordLoadOptions loadOptions)
        {
            // A handler that is already attached is kept, and the new options' password is then
            // ignored.
            if (_loadPasswordHandler != null) { return; }

            _loadPasswordHandler = (sender, e) =>
            {
                // The lambda captures loadOptions, so the password supplied for this load is the
                // one answered.
                e.Password = loadOptions.password;
                e.Handled = true;
            };

            _richEditDocumentServer.EncryptedFilePasswordRequested += _loadPasswordHandler;
        }

        /// <summary>
        /// Entfernt den Event-Handler für das Passwort-Event.
        /// </summary>
        private void RemovePasswordHandler()
        {
            if (_loadPasswordHandler is null) { return; }

            _richEditDocumentServer.EncryptedFilePasswordRequested -= _loadPasswordHandler;
            _loadPasswordHandler = null;
        }

        /// <summary>
        /// Hebt ggf. den Schreibschutz des Dokuments auf.
        /// </summary>
        /// <param name="loadOptions">Die Lade-Optionen.</param>
        private void UnprotectIfOptionSet(CosmoDocumentWordLoadOptions loadOptions)
        {
            if (loadOptions.unprotectDocument && _richEditDocumentServer.Document.IsDocumentProtected)
                _richEditDocumentServer.Document.Unprotect();
        }

        /// <summary>
        /// Syncronous
        /// </summary>
        public static CosmoDocumentWord loadDocument(string path, [SDKParam(typeof(CosmoDocumentWordLoadOptions))] IJavaScriptObject options = null)
        {
            var doc = new CosmoDocumentWord(path);
            CosmoDocumentWordLoadOptions loadOptions = CosmoDocumentWordLoadOptions.FromScriptObject(options);

            // If loading fails, the half-built instance is disposed and the script receives null
            // rather than an exception; if loading throws, it is disposed before the exception
            // reaches the script.
            try
            {
                if (doc.InternalLoadDocument(loadOptions))
                    return doc;
            }
            catch
            {
                doc.Dispose();
                throw;
            }

            doc.Dispose();
            return null;
        }
        /// <summary>
        /// Asyncronous static version
        /// </summary>
        public async static Task<CosmoDocumentWord> loadDocumentAsync(string path, [SDKParam(typeof(CosmoDocumentWordLoadOptions))]IJavaScriptObject options = null)
        {
            var doc = new CosmoDocumentWord(path);
            CosmoDocumentWordLoadOptions loadOptions = CosmoDocumentWordLoadOptions.FromScriptObject(options);

            try
            {
                if(await doc.InternalLoadDocumentAsync(loadOptions))
                    return doc;
            }
            catch
            {
                doc.Dispose();
                throw;
            }

            doc.Dispose();
            return null;
        }

        public void exportToPdfFile(string path) 
        {
            _richEditDocumentServer.ExportToPdf(path);
        }

        public async Task exportToPdfAsync(string path) 
        {
            await _richEditDocumentServer.ExportToPdfAsync(path);
        }

        public void saveDocument(string path, DocumentFormatWord documentFormat) 
        {
            _richEditDocumentServer.Document.SaveDocument(path, new DevExpress.XtraRichEdit.DocumentFormat(documentFormat.id));
        }

        public async Task saveDocumentAsync(string path, DocumentFormatWord documentFormat)
        {
            await _richEditDocumentServer.SaveDocumentAsync(path, new DevExpress.XtraRichEdit.DocumentFormat(documentFormat.id));
        }

        /// <summary>
        /// Aktualisiert alle Document-Fields im Dokument.
        /// </summary>
        /// <param name="calculateDocumentVariableCallback">
        /// Callback-Funktion für die CalculateDocumentVariable-Events.
        /// </param>
        [SDKIgnore]
        public void updateAllFields(IJavaScriptObject calculateDocumentVariableCallback)
        {
            // A zero timeout makes the semaphore a non-blocking try-lock, so a nested call from
            // inside a callback fails immediately instead of deadlocking on the same thread.
            bool lockTaken = _updateAllFieldsInProgressLock.Wait(TimeSpan.Zero);
            if (!lockTaken)
            {
                throw new Exception("Es ist bereits eine Aktualisierung aller Felder im Gange. Verschachtelte Aufrufe von updateAllFields sind nicht erlaubt.");
            }

            try
            {
                // Errors from an earlier run are cleared so that only this run's callback failures
                // get thrown.
                _updateAllFieldsExceptions.Clear();

                _currentCalculateDocumentVariableAction = (doc, args) =>
                {
                    var result = calculateDocumentVariableCallback.InvokeAsFunction(
                            doc.TypeScriptInstance,
                            args.ToJavaScriptObject());

                    // Async script callbacks return a Task, which the event handler waits on;
                    // anything else counts as already finished.
                    if (result is Task task)
                    {
                        return task;
                    }

                    return Task.CompletedTask;
                };

                // The handler is attached only for the length of this call, so
                // CalculateDocumentVariable events raised elsewhere do not reach the script.
                _richEditDocumentServer.CalculateDocumentVariable += _richEditDocumentServer_CalculateDocumentVariable;

                try
                {
                    _richEditDocumentServer.Document.UpdateAllFields();
                } catch(Exception ex)
                {
                    Serilog.Log.Error(ex, "Fehler beim Update aller Felder in einem  Word-Dokument.");
                    throw;
                }

                // Callback errors are thrown only after all fields are updated: a single error is
                // rethrown as it is, and several are wrapped in an AggregateException.
                if (_updateAllFieldsExceptions.Count > 0)
                {
                    if (_updateAllFieldsExceptions.Count == 1)
                    {
                        throw _updateAllFieldsExceptions[0];
                    }

                    throw new AggregateException(_updateAllFieldsExceptions);
                }
            }
            finally
            {
                // The finally block detaches the handler, drops the callback and releases the lock
                // even on failure, so a later call can run.
                _richEditDocumentServer.CalculateDocumentVariable -= _richEditDocumentServer_CalculateDocumentVariable;
                _currentCalculateDocumentVariableAction = null;
                _updateAllFieldsInProgressLock.Release();
            }
        }

        /// <summary>
        /// Gibt an, ob das Dokument Schreibgeschützt ist.
        /// </summary>
        public bool isDocumentProtected
        {
            get
            {
                return _richEditDocumentServer.Document.IsDocumentProtected;
            }
        }

        /// <summary>
        /// Hebt den Schreibschutz des Dokuments auf.
        /// </summary>
        public void unprotectDocument()
        {
            _richEditDocumentServer.Document.Unprotect();
        }

        /// <summary>
        /// Wandelt alle Document-Fields im Document in einfache Text-Ranges um.
        /// </summary>
        public void unlinkAllFields()
        {
            _richEditDocumentServer.Document.UnlinkAllFields();
        }

        /// <summary>
        /// Akzeptiert alle Änderungen im Dokument.
        /// </summary>
        public void acceptAllChanges()
        {
            _richEditDocumentServer.Document.Revisions.AcceptAll();
        }

        /// <summary>
        /// Lehnt alle Änderungen im Dokument ab.
        /// </summary>
        public void rejectAllChanges()
        {
            _richEditDocumentServer.Document.Revisions.RejectAll();
        }

        /// <summary>
        /// Handhabt die CalculateDocumentVariableEvente.
        /// </summary>
        private void _richEditDocumentServer_CalculateDocumentVariable(
            object sender,
            CalculateDocumentVariableEventArgs e)
        {
            try
            {
               // Blocks on the callback's task because the event is synchronous and the field
               // value has to be set before the handler returns.
               _currentCalculateDocumentVariableAction?.Invoke(this, new CosmoCalculateDocumentVariableEventArgs(e))
                            .ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "Fehler in der CalculateDocumentVariable-Callback-Funktion für {VariableName}.", e.VariableName);

                // Es ist dem RichEditDocumentServer Api nicht zuträglich, hier Exceptions zu werfen.
                _updateAllFieldsExceptions.Add(ex);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _richEditDocumentServer.Dispose();
                    // The lock is disposed together with the server; updateAllFields cannot be
                    // called after Dispose.
                    _updateAllFieldsInProgressLock.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in der Methode "Dispose(bool disposing)" ein.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        [SDKIgnore]
        public IScriptObject TypeScriptInstance { get; private set; }

        /// <summary>
        /// Stores the script-side object so that callbacks get the script instance as their this
        /// value.
        /// </summary>
        [SDKIgnore]
        public void BindTypeScriptInstance(IScriptObject instance)
        {
            TypeScriptInstance = instance;
        }
    }
}
