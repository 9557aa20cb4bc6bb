/*
 * Base for services that turn dispatcher events into HTTP requests and HTTP replies back into
 * events. A RegisterNetService overload subscribes RequstHander<S,T> to a request key and records
 * a NetServiceInfo in NetServices, keyed by the response type T. When the event fires,
 * RequstHander looks up that entry and calls Request<S>, which form-serializes the S payload under
 * BaseEventKeys.Protocol, builds a GET or POST URL with a random parameter and hands it to the
 * HttpEngine. The reply goes either to a Handler stored in the entry or to ResponseHander<T>,
 * which passes it to Response<T> to deserialize T and fire the recorded response key.
 */
namespace ProjectCore.Service
{
    using ProjectBase.Event;
    using ProjectBase.net;
    using ProjectBase.Util;
    using ProjectCore.Config;
    using ProjectCore.Util;
    using System;
    using System.Collections.Generic;

    public class NetServiceBase
    {
        /// <summary>
        /// Decides where Request puts the serialized payload: in the URL for GET, in the body for
        /// POST.
        /// </summary>
        protected enum Datatype
        {

            GET,
            POST
        }

        /// <summary>
        /// Per-response-type registration: url, type and needq drive the request; handle, when set,
        /// receives the raw reply, otherwise responseKeyType and responseKey name the event fired
        /// with the deserialized result.
        /// </summary>
        protected class NetServiceInfo
        {
           public string url;
           public string responseKeyType;
           public string responseKey;
           public Handler handle;
            public Datatype type;
            public bool needq;
        }

        /// <summary>
        /// A service built this way owns its own HttpEngine; the other constructor takes one
        /// supplied by the caller.
        /// </summary>
        public NetServiceBase()
        {
            m_engine = new HttpEngine();
            random = new Random();
        }

        public NetServiceBase(HttpEngine engine)
        {
            m_engine = engine;
            random = new Random();
        }

        /// <summary>
        /// Sends nothing when the payload fails to serialize, when a GET URL with a payload cannot
        /// be parsed, or when a POST has no payload; in those cases handle is never passed to the
        /// engine. An unavailable network only shows a tip, and the request still goes ahead.
        /// </summary>
        protected void Request<T>(CommonEventArgs e, string url, Handler handle, object sender = null, Datatype type = Datatype.POST, bool needquery = true)
        {
            if (!NetService.IsNetworkAvailable)
            {
                ProjectCore.Util.PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR, 0.9, 3000);
            }
            string contents = null;
            if (e != null)
            {
                // A missing payload leaves contents null, which still sends a GET but stops a
                // POST.
                T t = e.Get<T>(BaseEventKeys.Protocol);
                if (t != null)
                {
                    try
                    {
                        contents = FormSerialize.Serialize(t);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }

            // needquery false joins with '&', for a url that already has a query part.
            string queryChar = "?";
            if (!needquery)
	        {
                queryChar = "&";
	        }


            switch (type)
            {
                case Datatype.GET:
                    Uri getUri = null;
                    if (string.IsNullOrEmpty(contents))
                    {
                        getUri = new Uri(string.Format("{0}{1}random={2}", url, queryChar, random.Next()));
                    }
                    else
                    {
                        string getUrl = string.Format("{0}{1}{2}&random={3}", url, queryChar,contents, random.Next());
                        try
                        {
                            getUri = new Uri(getUrl);
                        }
                        catch (Exception)
                        {
                            // An unparsable URL leaves the switch without calling the engine.
                            break;
                        }
                    }
                    m_engine.RequestServiceGet(getUri, handle, sender, HttpResult.UTF8);
                    break;
                case Datatype.POST:
                    if (contents == null)
		            {
			             break;
		            }
                    // The payload travels in the body; the URL carries only the random value.
                    Uri uri = new Uri(string.Format("{0}{1}random={2}", url, queryChar, random.Next()));
                    m_engine.RequestServicePostStr(uri, handle, contents, sender, HttpResult.UTF8);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fires under BaseEventKeys.DefaultKeyType.
        /// </summary>
        protected void Response<T>(CommonEventArgs e, string signal, object sender = null)
        {
            this.Response<T>(e, BaseEventKeys.DefaultKeyType, signal, sender);
        }

        /// <summary>
        /// Fires signal under KeyType exactly once. On success the deserialized T is under
        /// BaseEventKeys.Protocol. A missing result, an ErrorState other than None, null Data or a
        /// failed deserialization fires CoreConfig.NetErr instead. A null e or empty signal fires
        /// nothing.
        /// </summary>
        protected void Response<T>(CommonEventArgs e, string KeyType, string signal, object sender = null)
        {
            if (e == null || string.IsNullOrEmpty(signal))
            {
                return;
            }
            HttpEngineResult callBackResult = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (callBackResult == null || (callBackResult.ErrorState != ErrorState.None) || (callBackResult.Data == null))
            {
                // Listeners tell failure from success by the key: NetErr carrying NETWORKERROR
                // instead of a result under Protocol.
                EventDispatcher.FireEvent(sender, KeyType, signal, new CommonEventArgs(CoreConfig.NetErr, CoreConfig.NETWORKERROR));
                return;
            }

            T ret = default(T);
            bool isDeserializeSucc = false;
            try
            {
                 ret = SerializerHelper.Deserialize<T>(callBackResult.Data);
                 isDeserializeSucc = true;
            }
            catch (Exception)
             {
                     isDeserializeSucc = false;
             }
            // Any exception thrown out of FireEvent is swallowed here.
            try
            {
                 if (isDeserializeSucc)
                {
                    EventDispatcher.FireEvent(sender, KeyType, signal, new CommonEventArgs(BaseEventKeys.Protocol, ret));
                }
                 else
                {
                     //传送回调不成功
                    ProjectCore.Util.PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR, 0.9, 3000);
                    EventDispatcher.FireEvent(sender, KeyType, signal, new CommonEventArgs(CoreConfig.NetErr, CoreConfig.NETWORKERROR));
                 }

            }
            catch (Exception)
            {
                  
            }
        }
        

        /// <summary>
        /// Hooks for subclasses to register and unregister their services; empty in this class.
        /// </summary>
        public virtual void StartEventAccept()
        {
        }

        public virtual void StopEventAccept()
        {
        }
        /// <summary>
        /// Shorthand overloads fill in DefaultKeyType; request and response events share one key
        /// type unless the overload taking both key types is called directly.
        /// </summary>
        protected void RegisterNetService<S, T>(String RequstKey, String ResponseKey, String url,Datatype RequstType = Datatype.POST, bool needq = true)
        {
            RegisterNetService<S, T>(BaseEventKeys.DefaultKeyType, RequstKey, ResponseKey, url, RequstType, needq);
        }

        protected void RegisterNetService<S, T>(String RequstKey, String url, Handler ResponseHandle, Datatype RequstType = Datatype.POST, bool needq = true)
        {
            RegisterNetService<S, T>(BaseEventKeys.DefaultKeyType, RequstKey, url,ResponseHandle, RequstType, needq);
        }

        protected void RegisterNetService<S, T>(String KeyType, String RequstKey, String ResponseKey, String url, Datatype RequstType = Datatype.POST, bool needq = true)
        {
            RegisterNetService<S, T>(KeyType, RequstKey, KeyType, ResponseKey, url, RequstType, needq);
        }

        /// <summary>
        /// A second registration with the same response type T still subscribes its request handler
        /// but keeps the first entry, so both requests use the first url, verb and response key.
        /// </summary>
        protected void RegisterNetService<S, T>(String RequstKeyType, String RequstKey,String ResponseKeyType, String ResponseKey, String url, Datatype RequstType = Datatype.POST, bool needq = true)
        {
            EventDispatcher.RegisterHandler(RequstKeyType, RequstKey, RequstHander<S, T>);
            NetServiceInfo netInfo = new NetServiceInfo();
            netInfo.responseKeyType = ResponseKeyType;
            netInfo.responseKey = ResponseKey;
            netInfo.url = url;
            netInfo.type = RequstType;
            netInfo.needq = needq;
            if (NetServices == null)
            {
                NetServices = new Dictionary<Type, NetServiceInfo>();
            }
            if (!NetServices.ContainsKey(typeof(T)))
            {
                NetServices.Add(typeof(T), netInfo);
            }
        }

        /// <summary>
        /// Subscribes through the RegisterHandler overload that takes only the key, and uses
        /// Dictionary.Add, which throws ArgumentException when T already has an entry;
        /// responseKeyType and responseKey stay null because the reply goes to ResponseHandle.
        /// </summary>
        protected void RegisterNetService<S,T>(String RequstKeyType,String RequstKey,  String url, Handler ResponseHandle,Datatype RequstType=Datatype.POST, bool needq = true)
        {
            // Only shows a tip; registration proceeds whatever the network state.
            if (!NetService.IsNetworkAvailable)
            {
                ProjectCore.Util.PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR, 0.9, 3000);
            }
            EventDispatcher.RegisterHandler(RequstKey, RequstHander<S, T>);
            NetServiceInfo netInfo = new NetServiceInfo();
            netInfo.url = url;
            netInfo.type = RequstType;
            netInfo.handle = ResponseHandle;
            netInfo.needq = needq;
            if (NetServices == null)
            {
                NetServices = new Dictionary<Type, NetServiceInfo>();
            }
            NetServices.Add(typeof(T), netInfo);
        }

        protected void UnRegisterNetService<S,T>(String RequstKey) 
        {
            UnRegisterNetService<S, T>(BaseEventKeys.DefaultKeyType, RequstKey);
        }

        /// <summary>
        /// Does nothing unless T has an entry; otherwise it removes the subscription and the entry,
        /// so a later registration for T starts fresh.
        /// </summary>
        protected void UnRegisterNetService<S,T>(String KeyType,String RequstKey)
        {
            if (NetServices == null)
            {
                return;
            }
            if (NetServices.ContainsKey(typeof(T)))
            {
                EventDispatcher.UnRegisterHandler(KeyType,RequstKey, RequstHander<S, T>);
                NetServices.Remove(typeof(T));
            }
        }
        
        /// <summary>
        /// Looks up by the response type T, so the entry used is whichever registration for T came
        /// first; with no entry, the event is ignored.
        /// </summary>
        private void RequstHander<S, T>(object sender, CommonEventArgs e)
        {
            Type responseType = typeof(T);
            if (NetServices.ContainsKey(responseType))
            {
                if(NetServices[responseType].handle!=null)
                {
                    // A stored handle receives the raw HttpEngineResult and must deserialize and
                    // fire events itself, as MsgService.ResponseSysInfo does.
                    Request<S>(e, NetServices[responseType].url, NetServices[responseType].handle, sender, NetServices[responseType].type, NetServices[responseType].needq);
                }
                else
                {
                    Request<S>(e, NetServices[responseType].url, ResponseHander<T>, sender, NetServices[responseType].type, NetServices[responseType].needq);
                }
                
            }
        }

        /// <summary>
        /// Receives the HTTP reply and forwards it to Response&lt;T&gt; with the key type and key
        /// recorded at registration.
        /// </summary>
        private void ResponseHander<T>(object sender, CommonEventArgs e)
        {
            if (NetServices.ContainsKey(typeof(T)))
            {
                Response<T>(e, NetServices[typeof(T)].responseKeyType, NetServices[typeof(T)].responseKey, sender);
            
        }

        }

        /// <summary>
        /// Supplies the random query value, giving repeated identical requests distinct URLs.
        /// </summary>
        private Random random = null;
        protected HttpEngine m_engine;
        
        /// <summary>
        /// Created by the first registration; keyed by response type, so each type has at most one
        /// entry.
        /// </summary>
        protected Dictionary<Type, NetServiceInfo> NetServices = null;

    }
}
