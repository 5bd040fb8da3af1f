using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The shared page drawing as the administrator's pages use it: item types drawn by the element
/// their type or name says, and buttons that send their form's fields.
/// </summary>
[Collection("Portal")]
public class PageElementsTests
{
    private readonly PortalHost Portal;

    public PageElementsTests(PortalHost Portal)
    {
        this.Portal = Portal;
    }

    private Task<string> Post(string Path, params (string Name, string Value)[] Fields) => Portal.Post(Path, true, null, Fields);

    [Fact]
    public async Task ImageItemsTypedAsIconOrPictureDrawAsThemAndImageFieldsStayPathBoxes()
    {
        // The hub cards' status icons (HtmlIconType.Div with font classes).
        string Hub = await Post("/admin/");
        Assert.Contains("<i class=\"fa fa-suitcase fa-3x\">", Hub);
        Assert.DoesNotContain("id=\"divPreview\"", Hub);
        // The two-factor QR code (HtmlPictureType.Base64) and the repository's picture (Image set).
        Assert.Contains("<picture id=\"QrCode\"", await Post("/admin/user/twofa/", ("UserId", "1")));
        Assert.Contains("<picture id=\"SummaryImagePicture\"", await Post("/admin/repository/"));
        Assert.Contains("<input type=\"text\" id=\"AppLogoImage\"", await Post("/admin//setting/Platform/"));
    }

    [Fact]
    public void ReadOnlyImageItemsInAListTakeTheRowsTextAsOneName()
    {
        // A read-only picture, icon and image in a list whose value is the row's Photo: a Photo of
        // "<b>.png" is one name for the image check, like any other, and is not written as it is.
        foreach (ComponentType Type in new[] { ComponentType.Picture, ComponentType.Icon, ComponentType.Image })
        {
            using var User = new AdvUser();
            using var RunOption = new RunOption("Test", ActType.Run);
            using var Item = new AdvObjectItem("Photo", Type);
            Item.Value = new("[Photo]");
            AdvDataRow Row = new AdvDataRow();
            Row.Add("Photo", "<b>.png");
            string Drawn = ElementCompiler.ParserWebList(User, RunOption, Item, new DrawOption(new DrawOption(DrawType.Web), DrawPosition.Web), Row, new JsonObject()).ToString();
            Assert.StartsWith("<img ", Drawn);
            Assert.DoesNotContain("<b>", Drawn);
        }
    }

    [Fact]
    public async Task ProgramMenuFormDrawsAFormOfTextBoxesAndASubmitButton()
    {
        string Menu = await Post("/admin/program/menu/Insert/", ("ProgramId", "1"), ("Platform", "0"), ("MenuType", "2"));
        Assert.Contains("form-action=\"/admin/program/menu/\"", Menu);
        Assert.Contains("<input type=\"text\" id=\"MenuTitle\"", Menu);
        Assert.Contains("<input type=\"text\" id=\"MenuValue\"", Menu);
        Assert.Matches("<button id=\"Submit\"[^>]* type=\"submit\" action=\"/Save/\"", Menu);
    }

    [Fact]
    public async Task ProgramContentFormHasItsTextBoxesAndItsLinksSendTheFormToTheirTargets()
    {
        string Form = await Post("/admin/program/content/insert/", ("ProgramId", "1"));
        Assert.Contains("<input type=\"text\" id=\"ContentName\"", Form);
        Assert.Contains("click(submit('page','/save/','divMessage',''));", Form);
        Assert.Contains("click(submit('page','/search/','divResult',''));", await Post("/admin/program/content/", ("ProgramId", "1")));
    }

    [Fact]
    public async Task SettingSearchIconSendsTheQuery()
    {
        Assert.Contains("click(submit('page','/search/','divResultText',''));", await Post("/admin/Setting/"));
    }

    [Fact]
    public async Task GroupListIsAGridWhoseNoneColumnsShowTheirValues()
    {
        Assert.Matches("data-name=\"GroupName\"[^>]*data-row=\"1\">administrators<", await Post("/admin/group/"));
    }
}
