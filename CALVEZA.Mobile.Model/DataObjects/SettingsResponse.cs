/*
 * Settings response that holds named setting items and form field group items, along with the
 * inherited Hash. The constructor starts both lists empty and Hash as an empty string, so a
 * response with no data can still be read without null checks.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class SettingsResponse : BaseResponse
    {

        public SettingsResponse()
        {
            this.Settings = new List<ApiSettingsItem>();
            this.FormFields = new List<ApiFormFieldGroupItem>();
            this.Hash = string.Empty;
        }

        public List<ApiSettingsItem> Settings { get; set; }

        public List<ApiFormFieldGroupItem> FormFields { get; set; }
    }
}
