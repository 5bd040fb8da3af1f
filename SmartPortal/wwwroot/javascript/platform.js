/* The portal's client script. The server writes on its elements:
   ultra="click(load('/url/','divMain',''));"   an event verb (click, dblclick, change, blur, search)
       around an action verb (load, run, refresh, dialog, quick, indialog, download, submit, send,
       close, ...), several joined by ";";
   ultra-action / ultra-type / ultra-target / ultra-param (and Form-... / Send-...): the same
       action as attributes, done on click;
   ultra-start / ultra-success / ultra-error / ultra-close: code run before the request, after it
       succeeds or fails, and closing the dialog after success.
   The answers call ShowNotice, ShowPage, ShowRun, ShowDialog, ShowConfirm, CloseDialog, SetValue. */

function _(Id) { return document.getElementById(Id); }

function _Ready(Run) {
    if (document.readyState === "loading") document.addEventListener("DOMContentLoaded", Run);
    else Run();
}

// The text of a key in the language script (/javascript/langs/<Language>.js), else the key.
function T(Key) { return (window.Lang && Lang[Key]) || Key; }

var Ultra = { Dialogs: [], Current: null, Now: false };

// The element with that id or name; an empty name, "divMain" missing, or an unknown one: the page.
function UltraTarget(Name) {
    var Element = Name ? (_(Name) || document.getElementsByName(Name)[0]) : null;
    return Element || (Name === "" || Name == null ? null : _("divMain") || document.body);
}

// ultra-param: a query string, or names of fields whose values go along.
function UltraQuery(Url, Param, Extra) {
    var Pairs = [];
    Param = Param ? String(Param) : "";
    try { Param = decodeURIComponent(Param); } catch (E) { }
    if (Param.indexOf("=") >= 0) Pairs.push(Param.replace(/^[?&]/, ""));
    else Param.split(/[,;|]/).forEach(function (Name) {
        var Field = Name.trim() && UltraTarget(Name.trim());
        if (Field && "value" in Field) Pairs.push(encodeURIComponent(Name.trim()) + "=" + encodeURIComponent(Field.value));
    });
    for (var Key in Extra || {}) Pairs.push(encodeURIComponent(Key) + "=" + encodeURIComponent(Extra[Key]));
    return Pairs.length ? Url + (Url.indexOf("?") >= 0 ? "&" : "?") + Pairs.join("&") : Url;
}

// The fields of the element's form (else its dialog, else the page) as form data.
function UltraFields(Element) {
    var Scope = (Element && (Element.closest("form,ultra-form,[form-action]") || Element.closest(".sp-dialog"))) || document;
    var Data = new URLSearchParams();
    Scope.querySelectorAll("input,select,textarea").forEach(function (Field) {
        var Name = Field.name || Field.id;
        if (!Name || Field.disabled || Field.type === "file" || Field.type === "button") return;
        // A check box with no value of its own is a yes/no field: it sends true or false.
        if (Field.type === "checkbox" && !Field.hasAttribute("value")) return Data.append(Name, Field.checked ? "true" : "false");
        if ((Field.type === "checkbox" || Field.type === "radio") && !Field.checked) return;
        Data.append(Name, Field.value);
    });
    return Data;
}

// Puts an answer into Target (or, without one, runs its scripts and shows its text as a notice).
function UltraPut(Target, Html) {
    var Holder = document.createElement("div");
    if (/<body[\s>]/i.test(Html)) Html = new DOMParser().parseFromString(Html, "text/html").body.innerHTML;
    Holder.innerHTML = Html;
    var Scripts = Array.prototype.slice.call(Holder.querySelectorAll("script"));
    Scripts.forEach(function (Script) { Script.parentNode.removeChild(Script); });
    // An answer that holds the target's own element (a select drawn again) takes its place; a
    // field's answer is its value; an answer of scripts alone (a save's notice) leaves the page.
    var Same = Target && Target.id && Holder.querySelector("#" + CSS.escape(Target.id));
    if (Same) { Target.replaceWith(Same); Target = Same; }
    else if (Target && /^(INPUT|TEXTAREA)$/.test(Target.tagName)) Target.value = Holder.textContent.trim() || Target.value;
    else if (Target && (Holder.children.length || Holder.textContent.trim())) {
        Target.innerHTML = "";
        while (Holder.firstChild) Target.appendChild(Holder.firstChild);
    } else if (!Target && Holder.textContent.trim()) {
        ShowNotice("info", "", Holder.textContent.trim(), "");
    }
    var Before = Ultra.Current;
    Ultra.Current = Target;
    Scripts.forEach(function (Old) {
        if (Old.src && /\/javascript\/(platform|langs\/)/.test(Old.src)) return;
        var Script = document.createElement("script");
        if (Old.src) Script.src = Old.src; else Script.text = Old.text;
        document.body.appendChild(Script);
    });
    Ultra.Current = Before;
}

// One request: a POST of Url (with Param) and Body (the server keeps GET answers in its cache for
// a while); the answer goes to Target; then the element's ultra-success or ultra-error, and ultra-close.
function UltraRequest(Element, Url, Target, Param, Body, Extra) {
    if (!Url) return;
    if (Element && Element.getAttribute("ultra-start") && UltraEval(Element, Element.getAttribute("ultra-start"), true) === false) return;
    // The page's own requests name their _ActType, so the answer comes without the page template.
    Extra = Extra || {};
    if (!Extra._ActType) Extra._ActType = "Inline";
    var Options = { method: "POST", body: Body || new URLSearchParams(), credentials: "same-origin", headers: { "X-Requested-With": "XMLHttpRequest" } };
    if (Target) Target.setAttribute("aria-busy", "true");
    return fetch(UltraQuery(Url, Param, Extra), Options).then(function (Response) {
        // An image's answer (the barcode services') is that image in the target.
        var Image = /^image\//.test(Response.headers.get("Content-Type")) && Response.blob().then(function (Blob) { return "<img src='" + URL.createObjectURL(Blob) + "'>"; });
        return (Image || Response.text()).then(function (Text) {
            if (Target) Target.removeAttribute("aria-busy");
            UltraPut(Target, Text);
            UltraDone(Element, Response.ok);
        });
    }, function (Error) {
        if (Target) Target.removeAttribute("aria-busy");
        ShowNotice("error", T("Error"), String(Error.message || Error), Url);
        UltraDone(Element, false);
    });
}

function UltraDone(Element, Ok) {
    if (!Element) return;
    var Code = Element.getAttribute(Ok ? "ultra-success" : "ultra-error");
    if (Code) UltraEval(Element, Code, true);
    if (Ok && /^(true|1|all)$/i.test(Element.getAttribute("ultra-close") || "")) CloseDialog(Element.getAttribute("ultra-close").toLowerCase() === "all" ? "all" : UltraDialogOf(Element));
}

function UltraSize(Value, Whole) {
    var Number = parseFloat(Value);
    return !Number ? "" : (Number <= 1 ? Math.round(Number * Whole) : Number) + "px";
}

// A field whose value goes with its own change, blur or send.
function UltraIsField(Element) {
    return !!Element && /^(INPUT|SELECT|TEXTAREA)$/.test(Element.tagName) && !!(Element.name || Element.id);
}

function UltraDialogOf(Element) {
    var Dialog = Element && Element.closest && Element.closest(".sp-dialog");
    return Dialog ? Dialog.id : "";
}

// The action verbs: each is called with the element whose ultra attribute names it.
var UltraVerbs = {
    load: function (Element, Url, Target, Param, Type) {
        Type = String(Type || "").toLowerCase();
        if (Type === "blank" || Type === "_blank") return window.open(UltraQuery(Url, Param), "_blank");
        if (Type === "self" || Type === "_self") return (window.location.href = UltraQuery(Url, Param));
        return UltraRequest(Element, Url, UltraTarget(Target || "divMain"), Param);
    },
    refresh: function () { return UltraVerbs.load.apply(null, arguments); },
    run: function (Element, Url, Target, Param) {
        var Extra = {};
        if (UltraIsField(Element)) Extra[Element.name || Element.id] = Element.value;
        return UltraRequest(Element, Url, Target ? UltraTarget(Target) : null, Param, null, Extra);
    },
    dialog: function (Element, Url, Width, Height, Param) { ShowDialog(UltraQuery(Url, Param), "", Width, Height, Element); },
    quick: function (Element, Url, Width, Param) { ShowDialog(UltraQuery(Url, Param), "", Width || 0.3, "", Element); },
    indialog: function (Element, Url, Target, Param) {
        var Dialog = UltraDialogOf(Element) || (Ultra.Dialogs.length && Ultra.Dialogs[Ultra.Dialogs.length - 1].id);
        var Body = Dialog && _(Dialog).querySelector(".sp-dialog-body");
        return UltraRequest(Element, Url, (Target && _(Target)) || Body || UltraTarget("divMain"), Param);
    },
    download: function (Element, Url, Target, Param) { window.location.href = UltraQuery(Url, Param); },
    // submit('page','/url','target','param'); 'dialog' has width and height, 'quick' a width, in the
    // target's place: submit('dialog','/url',0.7,0.7,'param').
    submit: function (Element, Type, Url, A, B, C) { UltraSend(Element, Type, UltraFormUrl(Element, Url), A, B, C, UltraFields(Element)); },
    send: function (Element, Type, Url, A, B, C) {
        var Data = new URLSearchParams();
        if (UltraIsField(Element)) Data.append(Element.name || Element.id, Element.value);
        UltraSend(Element, Type, Url, A, B, C, Data);
    },
    close: function (Element, Which) { CloseDialog(Which != null && String(Which) !== "" ? String(Which) : UltraDialogOf(Element)); },
    closedialog: function () { return UltraVerbs.close.apply(null, arguments); },
    set: function (Element, Name, Value) { SetValue(Name, Value); },
    clear: function (Element) {
        for (var I = 1; I < arguments.length; I++) SetValue(arguments[I], "");
    },
    clearform: function (Element) {
        ((Element && Element.closest("form")) || document).querySelectorAll("input,select,textarea").forEach(function (Field) {
            if (Field.type !== "button" && Field.type !== "submit") Field.value = "";
        });
    },
    append: function (Element, Name, Value) {
        var Field = UltraTarget(Name);
        if (Field && "value" in Field) Field.value = Field.value ? Field.value + "," + Value : Value;
    },
    toggle: function (Element, Name) {
        var Target = _(Name);
        if (Target) Target.hidden = !Target.hidden;
    },
    preview: function (Element, Name) {
        var Image = _(Name);
        if (Image && Image.src) window.open(Image.src, "_blank");
    },
    // upload('<field>file','<field>preview','<directory>','<accept>'): the chosen file goes to
    // /user/upload/; the answer's FileUrl fills the field and PreviewUrl the preview.
    upload: function (Element, FileId, PreviewId, Directory, Accept) {
        var Input = _(FileId) || document.createElement("input");
        Input.type = "file";
        if (Accept) Input.accept = String(Accept).replace(/\|/g, ",");
        Input.onchange = function () {
            var File = Input.files[0];
            if (!File) return;
            fetch(UltraQuery("/user/upload/", "", { FileName: File.name, Directory: Directory || "" }), { method: "POST", body: File, credentials: "same-origin" })
                .then(function (Response) { return Response.text(); })
                .then(function (Text) {
                    var Answer = {};
                    try { Answer = JSON.parse(Text); } catch (E) { }
                    if (Answer.FileUrl) SetValue(FileId.replace(/file$/, ""), Answer.FileUrl);
                    if (Answer.PreviewUrl || Answer.FileUrl) SetValue(PreviewId, Answer.PreviewUrl || Answer.FileUrl);
                    if (Answer.Message || !Answer.FileUrl) ShowNotice(/success/i.test(Answer.Status) ? "success" : "error", "", Answer.Message || Text, "");
                });
        };
        Input.click();
    },
    color: function (Element, Name) {
        var Field = _(Name);
        if (Field) { Field.type = "color"; Field.click(); }
    },
    setcolor: function (Element, Name, Source) { SetValue(String(Name), (Source || Element).value); },
    calendar: function (Element, Name) {
        var Field = _(Name);
        if (Field) { Field.type = "date"; Field.showPicker ? Field.showPicker() : Field.focus(); }
    },
    link: function (Element, Target, Url, Param) { return UltraVerbs.run(Element, Url, Target, Param); },
    validate: function (Element, Url, Target, Param) { return UltraVerbs.run(Element, Url, Target, Param); },
    page: function (Element, Url, Target, Param) { return UltraRequest(Element, Url, UltraTarget(Target || "divMain"), Param); }
};

// A form's form-submit, a query alone ("/?a=1") and a single step ("/save/", as the pages'
// buttons name their action) are relative to its form-action.
function UltraFormUrl(Element, Url) {
    var Form = Element && Element.closest && Element.closest("[form-action]");
    if (!Form || (Url && Url !== Form.getAttribute("form-submit") && !/^\/?([^\/?]+\/?)?(\?.*)?$/.test(Url))) return Url;
    return Form.getAttribute("form-action").replace(/\/$/, "") + "/" + String(Url || "").replace(/^\//, "");
}

function UltraSend(Element, Type, Url, A, B, C, Data) {
    Type = String(Type || "").toLowerCase();
    if (Type === "dialog" || Type === "quick") {
        var Dialog = ShowDialog("", "", A || 0.3, Type === "dialog" ? B : "", Element);
        return UltraRequest(Element, Url, Dialog.querySelector(".sp-dialog-body"), Type === "dialog" ? C : B, Data, { _ActType: "Dialog" });
    }
    return UltraRequest(Element, Url, A ? UltraTarget(A) : (Type === "run" ? null : UltraTarget("divMain")), B, Data);
}

// The event verbs, each with the page event that fires it (search: the Enter key).
var UltraEvents = { click: "click", dblclick: "dblclick", change: "change", blur: "focusout", search: "keydown" };

// Runs an element's ultra code. With Event, only the verbs of that event act; with Now, all act.
function UltraEval(Element, Code, Now, Event) {
    var Scope = new Proxy({}, {
        has: function (Target, Name) { return typeof Name === "string"; },
        get: function (Target, Name) {
            if (typeof Name !== "string") return undefined;
            if (UltraEvents.hasOwnProperty(Name))
                return function (Action) { if ((Now || Name === Event) && typeof Action === "function") Action(); };
            var Verb = UltraVerbs[Name.toLowerCase()];
            if (!Verb && Name in window) return window[Name];
            // A verb that this script does not know (another ultra-type) loads its URL like load.
            var Call = function () {
                var Arguments = [Element].concat(Array.prototype.slice.call(arguments));
                var Action = function () { return (Verb || UltraVerbs.load).apply(null, Arguments); };
                if (Now && !Event) { Action(); return function () { }; }
                return Action;
            };
            Call.toString = function () { return Name; };
            return Call;
        }
    });
    try { return new Function("Scope", "with (Scope) { return (function () { " + Code + "\n}).call(this); }").call(Element, Scope); }
    catch (Error) { if (window.console) console.warn("ultra: " + Code, Error); }
}

// An element's ultra-action (or Form-action / Send-action) with its type, target and param.
function UltraAction(Element) {
    var Model = ["ultra", "form", "send"].filter(function (Name) { return Element.hasAttribute(Name + "-action"); })[0];
    var Get = function (Name) { return Element.getAttribute(Model + "-" + Name) || Element.getAttribute("ultra-" + Name) || ""; };
    var Url = Get("action"), Type = Get("type").toLowerCase() || "page", Target = Get("target"), Param = Get("param");
    if (Model === "form" || Model === "send")
        return Type === "dialog" || Type === "quick"
            ? UltraVerbs[Model === "form" ? "submit" : "send"](Element, Type, Url, Get("width"), Type === "dialog" ? Get("height") : Param, Param)
            : UltraVerbs[Model === "form" ? "submit" : "send"](Element, Type, Url, Target, Param);
    if (Type === "dialog" || Type === "quick") return UltraVerbs[Type](Element, Url, Get("width"), Type === "dialog" ? Get("height") : Param, Param);
    return (UltraVerbs[Type] || UltraVerbs.load)(Element, Url, Target, Param, Type);
}

function UltraEvent(Event) {
    var Name = Object.keys(UltraEvents).filter(function (Verb) { return UltraEvents[Verb] === Event.type; })[0];
    if (Name === "search" && Event.key !== "Enter") return;
    var Element = Event.target.closest && Event.target.closest("[ultra]");
    if (Element && new RegExp("\\b" + Name + "\\(").test(Element.getAttribute("ultra"))) {
        if (Name === "click") Event.preventDefault();
        return UltraEval(Element, Element.getAttribute("ultra"), false, Name);
    }
    // Enter in a search box (ultra-role search) sends its form's fields to its ultra-action, as its icon does.
    var Search = Name === "search" && Event.target.closest && Event.target.closest("input[ultra-role=search][ultra-action]");
    if (Search) { Event.preventDefault(); return UltraVerbs.submit(Search, "page", Search.getAttribute("ultra-action"), Search.getAttribute("ultra-target") || ""); }
    if (Name !== "click" || !Event.target.closest) return;
    // A submit button with an action of its own (HtmlButton's Submit type) posts its form's fields there.
    var Submit = Event.target.closest("button[type=submit][action]");
    if (Submit) { Event.preventDefault(); return UltraVerbs.submit(Submit, "page", Submit.getAttribute("action"), Submit.getAttribute("ultra-target") || ""); }
    var Role = Event.target.closest("[ultra-role]");
    // An entry of a clickable list (ultra-role list, HtmlListBox) is its field's value (ultra-target).
    var Entry = Role && Role.getAttribute("ultra-role") === "list" && Event.target.closest("[ultra-value]");
    if (Entry && _(Role.getAttribute("ultra-target"))) {
        Role.querySelectorAll("[ultra-value]").forEach(function (Item) { Item.classList.toggle("sp-list-select", Item === Entry); });
        SetValue(Role.getAttribute("ultra-target"), Entry.getAttribute("ultra-value"));
        return _(Role.getAttribute("ultra-target")).dispatchEvent(new window.Event("change", { bubbles: true }));
    }
    if (Role && Role.getAttribute("ultra-role") === "captcha") {
        var Image = _(Role.getAttribute("ultra-target")) || Role;
        Image.src = Image.src.replace(/([?&]rand=)[^&]*/, "$1" + Date.now());
        return Event.preventDefault();
    }
    if (Role && Role.getAttribute("ultra-role") === "toggle" && !Role.hasAttribute("ultra-action")) {
        var Next = _(Role.getAttribute("ultra-target")) || Role.nextElementSibling;
        if (Next) Next.hidden = !Next.hidden;
        return;
    }
    // A tab's header (ultra-role tab, HtmlTabList) shows its tab (ultra-target) in place of the
    // others of its list; one with an ultra-action then loads it there, as below.
    if (Role && Role.getAttribute("ultra-role") === "tab") {
        var List = Role.closest("[ultra-role=tablist]") || document;
        List.querySelectorAll("[ultra-role=tab]").forEach(function (Header) {
            if ((Header.closest("[ultra-role=tablist]") || document) !== List) return;
            var Tab = _(Header.getAttribute("ultra-target"));
            Header.classList.toggle("sp-tab-active", Header === Role);
            if (Tab) Tab.classList.toggle("sp-none", Header !== Role);
        });
        if (!Role.getAttribute("ultra-action")) return;
    }
    var Action = Event.target.closest("[ultra-action],[form-action],[send-action]");
    // A click in a field, or anywhere in a form (which its buttons and Enter send), is no action.
    if (Action && !/^(INPUT|SELECT|TEXTAREA|FORM)$/.test(Action.tagName) && !/^(INPUT|SELECT|TEXTAREA|OPTION|LABEL)$/.test(Event.target.tagName) && (Action.getAttribute("ultra-action") || Action.getAttribute("form-action") || Action.getAttribute("send-action"))) {
        Event.preventDefault();
        UltraAction(Action);
    }
}

for (var Verb in UltraEvents) document.addEventListener(UltraEvents[Verb], UltraEvent);

// A form with form-submit (Enter in a field) posts its fields there, as its form-type says.
document.addEventListener("submit", function (Event) {
    var Form = Event.target;
    if (!Form.hasAttribute("form-submit")) return;
    Event.preventDefault();
    UltraVerbs.submit(Form, Form.getAttribute("form-type") || "page", Form.getAttribute("form-submit"), Form.getAttribute("form-target") || "");
});

// A right click on an element with ultra-popup (the media items) shows that address's menu at the
// pointer; the next click closes it.
document.addEventListener("contextmenu", function (Event) {
    var Item = Event.target.closest && Event.target.closest("[ultra-popup]");
    if (!Item) return;
    Event.preventDefault();
    var Menu = _("spPopup") || document.body.appendChild(document.createElement("div"));
    Menu.id = "spPopup";
    Menu.style.left = Event.pageX + "px";
    Menu.style.top = Event.pageY + "px";
    UltraRequest(null, Item.getAttribute("ultra-popup"), Menu);
});
document.addEventListener("click", function () { if (_("spPopup")) _("spPopup").remove(); });

// Drag and drop (the dashboard designer): an item's ultra-value dropped on an ultra-drop posts
// that address with the value as Drag, then draws the board again.
document.addEventListener("pointerdown", function (Event) {
    var Item = Event.target.closest && Event.target.closest("[ultra-value]");
    if (Item) Item.draggable = true;
});
document.addEventListener("dragstart", function (Event) {
    var Item = Event.target.closest && Event.target.closest("[ultra-value]");
    if (Item) Event.dataTransfer.setData("text/plain", Item.getAttribute("ultra-value"));
});
document.addEventListener("dragover", function (Event) {
    if (Event.target.closest && Event.target.closest("[ultra-drop]")) Event.preventDefault();
});
document.addEventListener("drop", function (Event) {
    var Drop = Event.target.closest && Event.target.closest("[ultra-drop]");
    if (!Drop) return;
    Event.preventDefault();
    UltraRequest(Drop, Drop.getAttribute("ultra-drop"), null, "", null, { Drag: Event.dataTransfer.getData("text/plain") }).then(UpdateBoard);
});

/* ---- The functions that the server's answers call (JavaScript.cs). ---- */

// A notice box of the kind Type ('error', 'success', ...); a click closes it.
function ShowNotice(Type, Title, Message, Detail) {
    var List = _("spNotices");
    if (!List) {
        List = document.createElement("div");
        List.id = "spNotices";
        document.body.appendChild(List);
    }
    var Notice = document.createElement("div");
    Notice.className = "sp-notice sp-notice-" + (Type || "info");
    Notice.setAttribute("role", "alert");
    [["b", Title], ["span", Message], ["small", Detail]].forEach(function (Part) {
        if (!Part[1]) return;
        var Element = document.createElement(Part[0]);
        Element.textContent = Part[1];
        Notice.appendChild(Element);
    });
    Notice.title = T("Close");
    Notice.onclick = function () { Notice.remove(); };
    List.appendChild(Notice);
    setTimeout(function () { Notice.remove(); }, 15000);
}

// The dashboard designer's answers: its board drawn again in the board's tab.
function UpdateBoard() {
    var Tab = document.querySelector("[ultra-target='GraphicTab'][ultra-action]");
    if (Tab) UltraRequest(Tab, Tab.getAttribute("ultra-action"), _("GraphicTab"));
}

// The object save's answers: the save ended (FinishSave) or failed (ErrorSave); the answer's
// notice and page follow.
function FinishSave() { }
function ErrorSave() { }

// Loads Url into Target; without a target, into the section that the current answer went to: its
// dialog, else the main page (not the form's message box that took the answer).
function ShowPage(Url, Target) {
    var Section = Ultra.Current && Ultra.Current.closest && Ultra.Current.closest(".sp-dialog-body");
    return UltraRequest(null, Url, (Target && UltraTarget(Target)) || Section || UltraTarget("divMain"), "");
}

// Runs Url; its answer goes into Target, or, without one, its scripts run and its text is a notice.
function ShowRun(Url, Target) {
    return UltraRequest(null, Url, Target ? UltraTarget(Target) : null, "");
}

// A dialog: an element over the page holding Url's answer; Width and Height are fractions of the
// window (up to 1) or pixels. Returns the dialog element.
function ShowDialog(Url, Title, Width, Height, Element) {
    var Level = Ultra.Dialogs.length;
    var Back = document.createElement("div");
    Back.className = "sp-dialog-back";
    Back.innerHTML = "<div class='sp-dialog' role='dialog'><div class='sp-dialog-head'><b></b><button type='button' class='sp-dialog-close'>&times;</button></div><div class='sp-dialog-body'></div></div>";
    var Dialog = Back.firstChild;
    Dialog.id = "spDialog" + Level + "_" + Date.now();
    Dialog.querySelector("b").textContent = Title || "";
    Dialog.querySelector(".sp-dialog-close").title = T("Close");
    Dialog.querySelector(".sp-dialog-close").onclick = function () { CloseDialog(Dialog.id); };
    Dialog.style.width = UltraSize(Width, window.innerWidth);
    Dialog.style.height = UltraSize(Height, window.innerHeight);
    document.body.appendChild(Back);
    Ultra.Dialogs.push(Dialog);
    if (Url) UltraRequest(Element || null, Url, Dialog.querySelector(".sp-dialog-body"), "", null, { _ActType: "Dialog", _Level: Level });
    return Dialog;
}

// Asks the user, then runs Url.
function ShowConfirm(Url) {
    if (window.confirm(T("Confirm"))) ShowRun(Url, "");
}

// Closes a dialog: none or -1 the top one, -N the top N, N those from level N up, "all" all, or the
// dialog with that id.
function CloseDialog(Level) {
    var Dialogs = Ultra.Dialogs, From = Dialogs.length - 1;
    if (Level === "all") From = 0;
    else if (typeof Level === "number" || /^-?\d+$/.test(String(Level || ""))) {
        Level = Number(Level);
        From = Level < 0 ? Dialogs.length + Level : Level;
    } else if (Level) {
        From = Dialogs.findIndex(function (Dialog) { return Dialog.id === Level; });
    }
    if (From < 0) From = 0;
    Dialogs.splice(From).forEach(function (Dialog) { Dialog.parentNode.remove(); });
}

// Sets the value of the element with that id or name (an image's source, a box's checked state).
function SetValue(Name, Value) {
    var Element = _(Name) || document.getElementsByName(Name)[0];
    if (!Element) return;
    if (Element.tagName === "IMG") Element.src = Value;
    else if (Element.type === "checkbox" || Element.type === "radio") Element.checked = /^(true|1|on)$/i.test(Value);
    else if ("value" in Element && Element.tagName !== "BUTTON") Element.value = Value;
    else Element.textContent = Value;
}

// UltraCode.setValue(null, name, value), as the media picker's answer calls it.
var UltraCode = { setValue: function (Element, Name, Value) { SetValue(Name, Value); } };
