/*
 * Builds a preview page with a Logout button and a list fed from the "Items" parameter.
 * JsonCompiler.ToData converts BaseDetail["Items"].Items, using its count, into the list's data.
 * The Items entry is dereferenced directly, so the method relies on it being present. The whole
 * page is compiled with the request parameters.
 */
using System;
using System.Linq;
using SmartPlatform;
using Microsoft.AspNetCore.Mvc;
using SmartPlatform.Compiler;

namespace SmartPlatform.Objects.UltraApp
{
    class AppPanel
    {
        public static ActionResult PreviewPanel(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (var ItemBox = new AdvObjectItem("Page", ComponentType.WebPage))
            {
                ItemBox.Items = new AdvObjectItems();
                var Item = ItemBox.Items.Add("Logout", ComponentType.Button, HtmlButtonType.Navigate);
                // Logout points to the logout path under Application.DefaultWebAppUrl.
                Item.Action = new ActionResult(Application.DefaultWebAppUrl + "/logout/");
                Item.Title = new AdvObjectPart(User.Title(Titles.Logout));
                Item.AddAttribute(ItemAttribute.ItemOption, Ultra_Type.Logout.ToString());
                var Grid = ItemBox.Items.Add("Section", ComponentType.List);
                Grid.Data = JsonCompiler.ToData(User, RunOption, BaseDetail["Items"].Items, BaseDetail["Items"].Items.Count);

                return ElementCompiler.Compile(User, RunOption, ItemBox, RunOption.DrawOption, null, BaseDetail.GetList());

            }
        }
    }
}
