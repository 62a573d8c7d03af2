/*
 * Starts the home screen's data load. The constructor turns the busy indicator on and starts GO
 * without awaiting it. GO fills the shared Global.listView from cached data, falls back to
 * Global.LoadData when needed, and then refreshes once more.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MovieApp.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using MovieApp.Common;
using Akavache;
using System.Reactive.Linq;

namespace MovieApp
{
    public class HomeContentPage : BaseContentPage
    {
        public HomeContentPage()
        {
            IndicatorOn(string.Empty);

            GO();
        }

        public async void GO()
        {
            try
            {
                // Akavache's GetObject throws KeyNotFoundException when nothing is cached under
                // "maindata", and that case is handled below by loading fresh data.
                MainData getMainData = await BlobCache.LocalMachine.GetObject<MainData>("maindata");
                if (getMainData != null)
                {

                    Global.SetMainData(getMainData);  
                    Global.ShowAlerts(); 
                }
                else
                {
                    await Global.LoadData();
                    Global.ShowAlerts();
                }
            }
            catch (KeyNotFoundException)
            {
                try
                {
                    await Global.LoadData();
                    Global.ShowAlerts();
                }
                catch (Exception)
                {
                    IndicatorOff(string.Empty);
                    SetLableText("Error!");
                    return;
                }
            }

            // If the list is empty after either path, the page shows "Error!", but execution still
            // goes on to the refresh below.
            if (Global.NEWcurrentRatingDatas.Count > 0)
            {
                Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;
            }
            else
            {
                IndicatorOff(string.Empty);
                SetLableText("Error!");
            }


            // A second LoadData refresh rebinds the list. Its failures are ignored, so the first
            // result stays on screen.
            try
            {
                  
                
                    await Global.LoadData();
                    Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;
            }
            catch (Exception)
            {
                  
            }


        }


         





    }


}
