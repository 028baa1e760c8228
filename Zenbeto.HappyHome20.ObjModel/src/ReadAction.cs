using System;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public class ReadAction
    {
        /// <summary>
        /// Channel parente
        /// </summary>
        public FunctionChannel FunctionChannel;
        /// <summary>
        /// Periodo di lettura
        /// </summary>
        public int Period;
        /// <summary>
        /// Funzione di lettura
        /// </summary>
        public Func<Task<bool>> Action;
        /// <summary>
        /// Descrizione da stampare nei messaggi di log
        /// </summary>
        public string Description;
        /// <summary>
        /// Timer di lettura
        /// </summary>
        public System.Threading.Timer ReadTimer { get; private set; }
        /// <summary>
        /// Numero di tentativi rimanenti per leggere con successo tutti gli attributi del canale parente
        /// </summary>
        public int RemainingRetries;

        /// <summary>
        /// Determina se il ricevitore del device associato è acceso
        /// </summary>
        protected bool IsReceiverOn { 
            get
            {
                var dev = FunctionChannel?.ContainingDevice as ZigbeeHADevice;
                return dev == null || dev.RxOnWhenIdle;
            }
        }

        /// <param name="parent"> Il FunctionChannel di questa read action </param>
        /// <param name="description"> Descrizione per eventuali log </param>
        /// <param name="action">Azione (async) da eseguire</param>
        /// <param name="period">Periodicità di esecuzione in secondi (-1 = esegui solo in background)</param>
        /// <param name="maxRetries">Numero totale di tentativi (iniziali + retry) per leggere con successo tutti gli attributi del canale</param>
        public ReadAction(FunctionChannel parent, string description, Func<Task<bool>> action, int period=-1, int maxRetries=-1)
        {
            FunctionChannel = parent;
            Description = description;
            Action = action;
            Period = period;
            RemainingRetries = maxRetries;
        }

        /// <summary>
        /// Metodo chiamato quando il canale parente viene attivato
        /// </summary>
        public void Activate()
        {
            if (Period > 0 && IsReceiverOn)
            {
                ElveVo.FireDiagnosticLog(String.Format("Enabling periodic log of {0}", this));
                ReadTimer?.Dispose();
                ReadTimer = new System.Threading.Timer(x => {
                    try
                    {
                        ElveVo.FireDiagnosticLog(String.Format("Periodic read of {0}", this));
                        Action();
                    } catch(Exception ex)
                    {
                        ElveVo.FireDiagnosticLog(String.Format("ERROR: exception executing {0}: {1}", this, ex));
                    }   
                }, null, (Environment.TickCount & 0x7ff) + Period * 1000, Period * 1000);
            }
        }

        /// <summary>
        /// Metodo chiamato quando il canale parente viene disattivato
        /// </summary>
        public void Deactivate()
        {
            ElveVo.FireDiagnosticLog(String.Format("Deactivating ReadAction {0}", this));
            ReadTimer?.Dispose();
            ReadTimer = null;
        }

        /// <summary>
        /// Aggiorna il timer di background avviando una lettura dopo 5 secondi e poi periodica a seconda del suo valore;
        /// senza timer periodico (periodo -1 o ricevitore spento) esegue una sola lettura dopo 5 secondi
        /// </summary>
        public void BackgroundExecute()
        {
            if (ReadTimer == null)
                Task.Delay(5000).ContinueWith(t => Action());
            ReadTimer?.Change(5000, Period * 1000);
        }

        public override string ToString()
        {
            return String.Format("{0} ({1} = {2}) [rem retries = {3}]", Description, FunctionChannel.Id, FunctionChannel.Description, this.RemainingRetries);
        }
    }
}
