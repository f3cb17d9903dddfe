// Stand-in for the Gaia Ajax client runtime, which no registry serves.
var Gaia = {
    controls: {},
    // Posts a callback with the page's form and runs the script answered.
    call: function (id, method, args) {
        var form = document.forms[0], data = new FormData(form), request = new XMLHttpRequest();
        data.append("gaia.id", id);
        data.append("gaia.method", method);
        args.forEach(function (arg) { data.append("gaia.args", arg); });
        request.onload = function () { eval(request.responseText); };
        request.open("POST", form.action);
        request.send(data);
    }
};
