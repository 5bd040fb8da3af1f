using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using SmartPlatform;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace SmartPortal.App_Code.Controller;

/// <summary>
/// Test page that prints the results of FileDataBase path helpers as plain text.
/// </summary>
public class TestController : Microsoft.AspNetCore.Mvc.Controller
{
    /// <summary>
    /// Reachable at "/test/" from the site root because of the "~" route prefix.
    /// </summary>
    [Route("~/test/")]
    public async Task<IActionResult> Test()
    {
        // The short delay gives the method an await. It has no other effect on the output.
        await Task.Delay(10);
        Status tStatus = Status.Initial;
        try
        {
            using (AdvUser vUser = new AdvUser())
            {
                using (AdvPage vPage = new AdvPage(this.HttpContext))
                {
                    using (RunOption vRunOption = new RunOption(vPage, "Initial", ActType.Initial))
                    {
                        // Request_Initial sets up the request and may update tStatus through ref.
                        // The status is not checked after that.
                        using (Parameters vBaseDetail = Application.Request_Initial(vUser, vRunOption, ref tStatus))
                        {

                            // The constructed database is not used below. Only the static helpers
                            // are called.
                            FileDataBase vFileDataBase = new FileDataBase(@"C:\\Users\\DevUser\\Desktop\\Fe\\Portal\\wwwroot\\
}", "\"/files/\"");
                            List<string> vFiles = new List<string>();
                            System.Text.StringBuilder tdist = new System.Text.StringBuilder();

                            // Each case has its own line in the form "Call(input) > result", so
                            // outputs for paths with and without a file name can be compared.
                            string fileext = FileDataBase.FileExtension("a.txt");
                            tdist.Append($"FileExtension(\"a.txt\") > {fileext}");
                            tdist.Append("\n");

                            string fileext2 = FileDataBase.FileExtension("files/folder/a.txt");
                            tdist.Append($"FileExtension(\"files/folder/a.txt\") > {fileext2}");
                            tdist.Append("\n");

                            // Trailing-slash inputs test how each helper handles a path that has
                            // no file name.
                            string fileext3 = FileDataBase.FileExtension("files/folder/");
                            tdist.Append($"FileExtension(\"files/folder/\") > {fileext3}");
                            tdist.Append("\n");

                            string fa = FileDataBase.GetFileNameFormPath("files/folder/a.txt");
                            tdist.Append($" GetFileNameFormPath(\"files/folder/a.txt\") > {fa}");
                            tdist.Append("\n");

                            string fa2 = FileDataBase.GetFileNameFormPath("files/folder/");
                            tdist.Append($" GetFileNameFormPath(\"files/folder/\") > {fa2}");
                            tdist.Append("\n");

                            string x = FileDataBase.GetDirectoryNameFromPath("files/folder/");
                            tdist.Append($" GetDirectoryNameFromPath(\"files/folder/\") > {x}");
                            tdist.Append("\n");

                            string x2 = FileDataBase.GetDirectoryNameFromPath("files/folder/a.txt");
                            tdist.Append($" GetDirectoryNameFromPath(\"files/folder/a.txt\") > {x2}");
                            tdist.Append("\n");


                            string fs = FileDataBase.GetDirectoryPathFormFilePath("files/folder/a.txt");
                            tdist.Append($" GetDirectoryPathFormFilePath(\"files/folder/a.txt\") > {fs}");
                            tdist.Append("\n");

                            string fs2 = FileDataBase.GetDirectoryPathFormFilePath("files/folder/");
                            tdist.Append($" GetDirectoryPathFormFilePath(\"files/folder/\") > {fs2}");
                            tdist.Append("\n");

                            // This repeats the call above with the same input, so both results
                            // should print the same.
                            string fs3 = FileDataBase.GetDirectoryPathFormFilePath("files/folder/a.txt");
                            tdist.Append($" GetDirectoryPathFormFilePath(\"files/folder/a.txt\") > {fs3}");
                            tdist.Append("\n");

                            return Ok(tdist.ToString());
                        }
                    }
                }
            }
        }
        catch (Exception Exception)
        {



            // Any failure returns a bare 400 with no body, and the exception is not logged.
            return BadRequest();
        }
    }

}
