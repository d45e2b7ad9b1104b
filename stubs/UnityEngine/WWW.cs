/*
 * Stand-in for the Unity engine: WWW and WWWForm, doing real HTTP with the framework's own client.
 * A coroutine that yields a WWW resumes once it is done.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
   public class WWWForm
   {
      internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
      public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
      public void AddField(string name, int value) { AddField(name, value.ToString()); }
   }

   public class WWW
   {
      static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
      volatile bool done;
      public string text = "", error;
      public bool isDone { get { return done; } }

      public WWW(string url) { Run(() => client.GetAsync(url)); }
      public WWW(string url, WWWForm form) { Run(() => client.PostAsync(url, new FormUrlEncodedContent(form.fields))); }

      async void Run(Func<Task<HttpResponseMessage>> request)
      {
         try
         {
            HttpResponseMessage response = await request();
            text = await response.Content.ReadAsStringAsync();
            if(!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
         }
         catch(Exception e) { error = e.Message; }
         done = true;
      }
   }
}
