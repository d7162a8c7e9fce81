// Stand-in for Lodop's LodopFuncs.js: no C-Lodop service and no printer here.
// PREVIEW, PRINT and PRINT_SETUP write into the page what would go to the printer.
function needCLodop() { return false; }
function getLodop() {
    var items = [];
    function out(command) {
        var pre = document.createElement("pre");
        pre.textContent = [command].concat(items).join("\n");
        document.body.appendChild(pre);
    }
    return {
        PRINT_INIT: function (task) { items = []; },
        ADD_PRINT_TEXT: function (top, left, width, height, text) { items.push(text); },
        PREVIEW: function () { out("PREVIEW"); },
        PRINT: function () { out("PRINT"); },
        PRINT_SETUP: function () { out("PRINT_SETUP"); }
    };
}
