using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MovieApp.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using MovieApp.Common;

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
            MainData getMainData = new MainData();
            try
            {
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
                await Global.LoadData();
                Global.ShowAlerts();
            }

            if (Global.NEWcurrentRatingDatas.Count > 1)
            {
                Global.listView.ItemsSource = Global.NEWcurrentRatingDatas;
            }
            else
            {
                IndicatorOff(string.Empty);
                SetLableText("Error!");
            }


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
