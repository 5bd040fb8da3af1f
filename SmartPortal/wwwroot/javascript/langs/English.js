/* The texts that platform.js shows, in English. */
var Lang = {
    Confirm: "Are you sure?",
    Close: "Close",
    Error: "The request failed"
};
