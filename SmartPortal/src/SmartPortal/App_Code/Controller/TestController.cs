/*
 * Serves GET /test/ and returns plain text showing what the static path helpers of FileDataBase
 * return for a few sample inputs. Before any helper runs, it creates a user, a page bound to the
 * current HttpContext, an "Initial" run option and the Request_Initial parameters, each in its own
 * using block. Each helper call adds one line of the form `call > result` to a StringBuilder, and
 * the whole text is returned with status 200. Any exception along the way turns into a bare 400
 * response.
 */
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

public class TestController : Microsoft.AspNetCore.Mvc.Controller
{
    [Route("~/test/")]
    public async Task<IActionResult> Test()
    {
        // Waits 10 ms before any setup. Everything after this point runs synchronously.
        await Task.Delay(10);
        // Passed by ref into Request_Initial, which may change it.
        Status tStatus = Status.Initial;
        try
        {
            using (AdvUser vUser = new AdvUser())
            {
                using (AdvPage vPage = new AdvPage(this.HttpContext))
                {
                    using (RunOption vRunOption = new RunOption(vPage, "Initial", ActType.Initial))
                    {
                        // Request_Initial needs the user and run option created above, so this
                        // nesting order must stay. The returned parameters are disposed when the
                        // block ends.
                        using (Parameters vBaseDetail = Application.Request_Initial(vUser, vRunOption, ref tStatus))
                        {

                            FileDataBase vFileDataBase = new FileDataBase(@"C:\\Users\\DevUser\\Desktop\\Fe\\Portal\\wwwroot\\
}", "\"/files/\"");
                            List<string> vFiles = new List<string>();
                            System.Text.StringBuilder results = new System.Text.StringBuilder();

                            // The inputs mix a bare file name, a file inside folders, and a folder
                            // path that ends in "/". This shows how each helper handles a path
                            // with no file name after the last slash.
                            string fileext = FileDataBase.FileExtension("a.txt");
                            results.Append($"FileExtension(\"a.txt\") > {fileext}");
                            results.Append("\n");

                            string fileext2 = FileDataBase.FileExtension("files/folder/a.txt");
                            results.Append($"FileExtension(\"files/folder/a.txt\") > {fileext2}");
                            results.Append("\n");

                            string fileext3 = FileDataBase.FileExtension("files/folder/");
                            results.Append($"FileExtension(\"files/folder/\") > {fileext3}");
                            results.Append("\n");

                            // Uses the same two paths as the FileExtension checks, with and
                            // without a file name.
                            string fileName = FileDataBase.GetFileNameFormPath("files/folder/a.txt");
                            results.Append($" GetFileNameFormPath(\"files/folder/a.txt\") > {fileName}");
                            results.Append("\n");

                            string fileName2 = FileDataBase.GetFileNameFormPath("files/folder/");
                            results.Append($" GetFileNameFormPath(\"files/folder/\") > {fileName2}");
                            results.Append("\n");

                            string directoryName = FileDataBase.GetDirectoryNameFromPath("files/folder/");
                            results.Append($" GetDirectoryNameFromPath(\"files/folder/\") > {directoryName}");
                            results.Append("\n");

                            string directoryName2 = FileDataBase.GetDirectoryNameFromPath("files/folder/a.txt");
                            results.Append($" GetDirectoryNameFromPath(\"files/folder/a.txt\") > {directoryName2}");
                            results.Append("\n");


                            // The first and third GetDirectoryPathFormFilePath calls use the same
                            // input, so their output lines should be the same.
                            string directoryPath = FileDataBase.GetDirectoryPathFormFilePath("files/folder/a.txt");
                            results.Append($" GetDirectoryPathFormFilePath(\"files/folder/a.txt\") > {directoryPath}");
                            results.Append("\n");

                            string directoryPath2 = FileDataBase.GetDirectoryPathFormFilePath("files/folder/");
                            results.Append($" GetDirectoryPathFormFilePath(\"files/folder/\") > {directoryPath2}");
                            results.Append("\n");

                            string directoryPath3 = FileDataBase.GetDirectoryPathFormFilePath("files/folder/a.txt");
                            results.Append($" GetDirectoryPathFormFilePath(\"files/folder/a.txt\") > {directoryPath3}");
                            results.Append("\n");

                            // Ok with a string gives a 200 response whose body is the text.
                            // Entries are separated by "\n".
                            return Ok(results.ToString());
                        }
                    }
                }
            }
        }
        catch (Exception Exception)
        {



            // The exception is caught without its message. The client gets 400 with no body.
            return BadRequest();
        }
    }

}
